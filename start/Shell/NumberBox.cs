using System;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.Start.Shell
{
    /// <summary>
    /// The platform's edit box: a borderless number box over the screen for one number setting (a
    /// double or an integer), within its minimum, maximum, step and decimals. Enter hands the value,
    /// in the setting's own type, to the caller's action and closes it; Escape or a click elsewhere
    /// closes it without a change.
    /// </summary>
    internal sealed class NumberBox : Form
    {
        private readonly NumericUpDown box = new NumericUpDown { Dock = DockStyle.Fill };

        public NumberBox(SettingItem setting, Action<object> action)
        {
            var number = setting as SettingItemDouble;
            var integer = setting as SettingItemInteger;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.box.Minimum = ToDecimal(number?.Minimum ?? integer.Minimum);
            this.box.Maximum = ToDecimal(number?.Maximum ?? integer.Maximum);
            this.box.Increment = ToDecimal(number?.Increment ?? integer.Increment);
            this.box.DecimalPlaces = number?.DecimalPlaces ?? 0;
            this.box.Value = Math.Min(this.box.Maximum, Math.Max(this.box.Minimum, ToDecimal(Convert.ToDouble(setting.Value))));
            this.box.KeyDown += (s, e) =>
            {
                // The text typed is read here: the box takes it as its value only once it loses the focus.
                if (e.KeyCode == Keys.Enter && decimal.TryParse(this.box.Text, out decimal typed))
                    action?.Invoke(Convert.ChangeType(Math.Round(Math.Min(this.box.Maximum, Math.Max(this.box.Minimum, typed)), this.box.DecimalPlaces), setting.Value.GetType()));
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                    this.Close();
            };
            this.Controls.Add(this.box);
            this.Deactivate += (s, e) => this.Close();
            this.Shown += (s, e) =>
            {
                this.Height = this.box.Height;
                this.box.Focus();
                this.box.Select(0, this.box.Text.Length);
            };
        }

        private static decimal ToDecimal(double value) => double.IsNaN(value) ? 0 : (decimal)Math.Max(-1e15, Math.Min(1e15, value));
    }
}
