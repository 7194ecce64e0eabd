using System;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.Start.Shell
{
    /// <summary>
    /// The platform's edit box: a borderless number box over the screen for one number setting (a
    /// double or an integer), within its minimum, maximum, step and decimals, or a text box for a
    /// string setting. Enter hands the value, in the setting's own type, to the caller's action and
    /// closes it; Escape or a click elsewhere closes it without a change.
    /// </summary>
    internal sealed class NumberBox : Form
    {
        private readonly NumericUpDown box = new NumericUpDown { Dock = DockStyle.Fill };

        public NumberBox(SettingItem setting, Action<object> action)
        {
            var number = setting as SettingItemDouble;
            var integer = setting as SettingItemInteger;
            var text = setting is SettingItemString ? new TextBox { Dock = DockStyle.Fill, Text = setting.Value as string } : null;
            Control editor = (Control)text ?? this.box;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            if (text == null)
            {
                this.box.Minimum = ToDecimal(number?.Minimum ?? integer.Minimum);
                this.box.Maximum = ToDecimal(number?.Maximum ?? integer.Maximum);
                this.box.Increment = ToDecimal(number?.Increment ?? integer.Increment);
                this.box.DecimalPlaces = number?.DecimalPlaces ?? 0;
                this.box.Value = Math.Min(this.box.Maximum, Math.Max(this.box.Minimum, ToDecimal(Convert.ToDouble(setting.Value))));
            }
            editor.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter && text != null)
                    action?.Invoke(text.Text);
                // The text typed is read here: the box takes it as its value only once it loses the focus.
                else if (e.KeyCode == Keys.Enter && decimal.TryParse(this.box.Text, out decimal typed))
                    action?.Invoke(Convert.ChangeType(Math.Round(Math.Min(this.box.Maximum, Math.Max(this.box.Minimum, typed)), this.box.DecimalPlaces), setting.Value.GetType()));
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                    this.Close();
            };
            this.Controls.Add(editor);
            this.Deactivate += (s, e) => this.Close();
            this.Shown += (s, e) =>
            {
                this.Height = editor.Height;
                editor.Focus();
                if (text != null)
                    text.SelectAll();
                else
                    this.box.Select(0, this.box.Text.Length);
            };
        }

        private static decimal ToDecimal(double value) => double.IsNaN(value) ? 0 : (decimal)Math.Max(-1e15, Math.Min(1e15, value));
    }
}
