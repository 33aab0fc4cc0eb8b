namespace UniversalPMBusGUI {
    public partial class DebugForm : System.Windows.Forms.Form {
        
        private void InitializeComponent() {
            System.Windows.Forms.ListViewItem[] sampleItems = new System.Windows.Forms.ListViewItem[1000];
            for (int index = 0; index < sampleItems.Length; index++) {
                int row = index % 500;
                sampleItems[index] = new System.Windows.Forms.ListViewItem(new string[] {
                            (row + 1).ToString(System.Globalization.CultureInfo.InvariantCulture),
                            (row + 2).ToString(System.Globalization.CultureInfo.InvariantCulture),
                            (row + 3).ToString(System.Globalization.CultureInfo.InvariantCulture),
                            "Country" + row.ToString(System.Globalization.CultureInfo.InvariantCulture)}, -1);
            }
            this.jaltaLor_EditListView1 = new JALTALOR_EditListView();
            this.SuspendLayout();
            // 
            // jaltaLor_EditListView1
            // 
            this.jaltaLor_EditListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jaltaLor_EditListView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.jaltaLor_EditListView1.FullRowSelect = true;
            this.jaltaLor_EditListView1.GridLines = true;
            this.jaltaLor_EditListView1.Items.AddRange(sampleItems);
            this.jaltaLor_EditListView1.Location = new System.Drawing.Point(0, 0);
            this.jaltaLor_EditListView1.Name = "jaltaLor_EditListView1";
            this.jaltaLor_EditListView1.Size = new System.Drawing.Size(860, 712);
            this.jaltaLor_EditListView1.TabIndex = 0;
            this.jaltaLor_EditListView1.UseCompatibleStateImageBehavior = false;
            this.jaltaLor_EditListView1.View = System.Windows.Forms.View.Details;
            // 
            // DebugForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(860, 712);
            this.Controls.Add(this.jaltaLor_EditListView1);
            this.Name = "DebugForm";
            this.Text = "DebugForm";
            this.ResumeLayout(false);
        }
    }
}
