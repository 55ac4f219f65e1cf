/*
 * Shows a read-only grid of leads and a count label. The constructor creates the tool window with
 * this form as its menu. Once this form loads, it shows the tool owned by this form, so the tool
 * stays above it.
 */
using System.Linq;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    // The main window: the leads the tool has collected, and their count. It opens the tool window.
    public class FrmMenu : UIForm
    {
        readonly DataGridView Leads = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
        readonly UILabel LblCount = new UILabel { Dock = DockStyle.Top };

        public FrmMenu(AppSession session)
        {
            Text = session.Name;
            Size = new System.Drawing.Size(800, 500);
            foreach (var name in new[] { "Name", "Phone", "City", "Address", "State" }) Leads.Columns.Add(name, name);
            Controls.Add(Leads);
            Controls.Add(LblCount);
            Tool = new FrmDothiNet(session, this);
            Load += (s, e) => Tool.Show(this);
        }

        public FrmDothiNet Tool { get; }

        // Adds the tool's newest lead, with the given column widths.
        public void AddRow(TabResult widths)
        {
            // Needs at least one collected lead, since Last throws on an empty list; call this
            // right after the tool adds a lead.
            var lead = Tool.Result.Datas.Last();
            // Progres goes in the State column; the values follow the column order set in the
            // constructor.
            Leads.Rows.Add(lead.Name, lead.Phone, lead.City, lead.Address, lead.Progres);
            var columns = Leads.Columns;
            columns[0].Width = widths.Name;
            columns[1].Width = widths.Phone;
            columns[2].Width = widths.City;
            columns[3].Width = widths.Address;
            columns[4].Width = widths.State;
        }

        public void UpdateCount(string account, string count) => LblCount.Text = $"{account}: {count}";
    }
}
