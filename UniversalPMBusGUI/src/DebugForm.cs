namespace UniversalPMBusGUI {
    public partial class DebugForm : System.Windows.Forms.Form {
        private JALTALOR_EditListView jaltaLor_EditListView1;

        public DebugForm() {
            this.InitializeComponent();
            // The designer adds the items only; Details view shows nothing without columns.
            foreach (string column in new string[] { "Value 1", "Value 2", "Value 3", "Country" })
                this.jaltaLor_EditListView1.Columns.Add(column, 150);
        }
    }
}
