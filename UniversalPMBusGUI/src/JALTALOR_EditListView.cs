namespace UniversalPMBusGUI {
    /// <summary>
    /// A ListView whose cells are edited in place: a double-click on a cell opens a TextBox over it;
    /// Enter, or leaving the box, commits the text to that sub-item, and Escape cancels.
    /// </summary>
    public class JALTALOR_EditListView : System.Windows.Forms.ListView {
        internal readonly System.Windows.Forms.TextBox Editor = new System.Windows.Forms.TextBox();
        private System.Windows.Forms.ListViewItem.ListViewSubItem cell;

        public JALTALOR_EditListView() {
            this.Editor.Visible = false;
            this.Editor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Editor_KeyDown);
            this.Editor.Leave += new System.EventHandler(this.Editor_Leave);
        }

        protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e) {
            base.OnMouseDoubleClick(e);
            System.Windows.Forms.ListViewHitTestInfo hit = this.HitTest(e.Location);
            if (hit.Item != null && hit.SubItem != null)
                this.BeginEdit(hit.Item, hit.Item.SubItems.IndexOf(hit.SubItem));
        }

        /// <summary>
        /// Opens the editor over the cell of the given item and column.
        /// </summary>
        internal void BeginEdit(System.Windows.Forms.ListViewItem item, int column) {
            System.Drawing.Rectangle bounds = item.SubItems[column].Bounds;
            // The first sub-item's bounds span the whole row: keep them to the first column.
            if (column == 0)
                bounds.Width = this.Columns[0].Width;
            // The editor sits on the list's parent, in front of the list, over the cell.
            bounds.Location = this.Parent.PointToClient(this.PointToScreen(bounds.Location));
            this.cell = item.SubItems[column];
            this.Parent.Controls.Add(this.Editor);
            this.Editor.Bounds = bounds;
            this.Editor.Text = this.cell.Text;
            this.Editor.Visible = true;
            this.Editor.BringToFront();
            this.Editor.Focus();
            this.Editor.SelectAll();
        }

        private void EndEdit(bool commit) {
            if (this.cell == null)
                return;
            if (commit)
                this.cell.Text = this.Editor.Text;
            this.cell = null;
            this.Editor.Visible = false;
        }

        internal void Editor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == System.Windows.Forms.Keys.Escape) {
                this.EndEdit(e.KeyCode == System.Windows.Forms.Keys.Enter);
                e.SuppressKeyPress = true;
            }
        }

        private void Editor_Leave(object sender, System.EventArgs e) {
            this.EndEdit(true);
        }
    }
}
