using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The panels' templates: the settings a panel hands for duplicating, kept under the template's
    /// name in one file per panel name in the program's templates folder, so that a template saved
    /// from one panel applies to any panel of its kind, also after a restart.
    /// </summary>
    internal static class PanelTemplates
    {
        public static List<string> Names(string pluginName) => Read(pluginName).Select(t => t.Name).ToList();

        public static IList<SettingItem> Settings(string pluginName, string templateName) =>
            Read(pluginName).FirstOrDefault(t => t.Name == templateName)?.Value as IList<SettingItem>;

        public static void Save(string pluginName, string templateName, IList<SettingItem> settings)
        {
            List<SettingItemGroup> templates = Read(pluginName);
            templates.RemoveAll(t => t.Name == templateName);
            templates.Add(new SettingItemGroup(templateName, settings));
            FilesHelper.CheckFilePath(FileOf(pluginName));
            Serializer.SerializeXML(FileOf(pluginName), templates.Cast<IXElementSerialization>().ToList());
        }

        private static string FileOf(string pluginName) => Path.Combine(FilesHelper.PathTemplatesFolder, pluginName + ".xml");

        private static List<SettingItemGroup> Read(string pluginName)
        {
            string file = FileOf(pluginName);
            if (!File.Exists(file))
                return new List<SettingItemGroup>();
            double version = 0;
            return Serializer.DeserializeXML(file, ref version, SettingItem.DesserrializationFabric).OfType<SettingItemGroup>().ToList();
        }

        /// <summary>
        /// Asks for the template's name, the proposed one filled in; null when cancelled or left empty.
        /// </summary>
        public static string AskName(IWin32Window owner, string proposedName)
        {
            using (var form = new Form { Text = "Save Template As", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(300, 70), MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var name = new TextBox { Text = proposedName ?? string.Empty, Bounds = new Rectangle(10, 10, 280, 20) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(130, 40, 75, 23) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(215, 40, 75, 23) };
                form.Controls.AddRange(new Control[] { name, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog(owner) == DialogResult.OK && name.Text.Trim().Length > 0 ? name.Text.Trim() : null;
            }
        }
    }
}
