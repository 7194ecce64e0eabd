using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using _Generated;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class NumericViewController : ViewController
    {
        private const int kUpArrow = 38;
        private const int kDownArrow = 40;

        #region Params
        [Bindable("label")]
        public string Label
        {
            get { return _label; }
            set {
                if (!SetValue(ref _label, value, null, Notify.Label()))
                    return;
                BindedObject.UpdateHtml(this.LabelId, HtmlAction.SetInnerHtml, _label);
            }
        }

        [Bindable("value")]
        public decimal Value
        {
            get { return _value; }
            set
            {
                value = this.SetValueWithRestrictions(value);
                if (!SetValue(ref _value, value, null, Notify.Value()))
                    return;

                OnValueChanged(null);

                SetError(string.Empty);

                if (!SkipFormatting)
                {
                    InternalSetValue(Value);
                }
            }
        }

        [Bindable("maximum")]
        public decimal Maximum
        {
            get { return _maximum; }
            set {
                if (!SetValue(ref _maximum, value, null, Notify.Maximum()))
                    return;

                if (Value > Maximum)
                    Value = Maximum;
            }
        }

        [Bindable("minimum")]
        public decimal Minimum
        {
            get { return _minimum; }
            set {
                if (!SetValue(ref _minimum, value, null, Notify.Minimum()))
                    return;

                if (Value < Minimum)
                    Value = Minimum;
            }
        }

        [Bindable("increment")]
        public decimal Increment
        {
            get { return _increment; }
            set {
                if (!SetValue(ref _increment, value, null, Notify.Increment()))
                    return;

                if (Increment == 0)
                    return;

                var remainder = decimal.Remainder(Value, Increment);
                if (remainder > 0)
                    Value -= remainder;
            }
        }

        [Bindable("decimalPlaces")]
        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set {
                if (!SetValue(ref _decimalPlaces, value, null, Notify.DecimalPlaces()))
                    return;
                CreateDecimalsHelper();
                InternalSetValue(Value);
            }
        }

        [Bindable("dimension")]
        public string Dimension
        {
            get { return _dimension; }
            set
            {
                if (!SetValue(ref _dimension, value, null, Notify.Dimension()))
                    return;
                InternalSetDimension();
            }
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            private set { _isFocused = value; }
        }

        private System.Globalization.CultureInfo CurrentCulture
        {
            get
            {
                return System.Globalization.CultureInfo.CurrentCulture;
            }
        }
        #endregion

        #region Variables

        private string _label;
        private decimal _value;
        private decimal _maximum;
        private decimal _minimum;
        private decimal _increment;
        private int _decimalPlaces;
        private string _dimension;
        private bool _isFocused;
        private string _decimalsFormat;

        private readonly string labelWrapperId;
        private readonly string _decimalsId;
        private readonly string _errorTextId;
        private readonly string _errorWrapperId;
        private readonly string _dimensionId;

        private System.Text.RegularExpressions.Regex _filterRegex;

        protected bool SkipFormatting { get; set; } = false;

        private string _externalValue;
        #endregion

        public NumericViewController(IHtmlBindable bindedObject, string elementId):base(bindedObject, elementId)
        {
            this.CreateAllowedSymbols();
            labelWrapperId = this.ElementId + _.Label;
            _decimalsId = this.ElementId + _.decimals;
            _errorTextId = this.ElementId + _.errorText;
            _errorWrapperId = this.ElementId + _.errorWrapper;
            _dimensionId = this.ElementId + _.dimension;

            this.Increment = 1;
            this.Minimum = Int32.MinValue;
            this.Maximum = Int32.MaxValue;

            this.DecimalPlaces = 0;

            this.CreateDecimalsHelper();
        }

        #region Protected methods

        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.BindedObject.UpdateHtml(this.LabelId, HtmlAction.SetAttributeFor, this.ValueId);
            InternalSetDimension();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            this.InternalSetValue(Value);
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            this.BindedObject.UpdateHtml(this.labelWrapperId, this.Visible ? HtmlAction.Show : HtmlAction.Hide, cls.m_flexTransition_flexEl_flexElHide);
            this.BindedObject.UpdateHtml(this._decimalsId, this.Visible ? HtmlAction.Show : HtmlAction.Hide, cls.m_flexTransition_flexEl_flexElHide);
        }

        protected override void SubscribeEvents()
        {
            this.BindedObject.AddEventHandler(this.ValueId, HtmlEvent.Change, OnChange, true);
            this.BindedObject.AddEventHandler(this.ValueId, HtmlEvent.Input, this.OnInput, true);
            this.BindedObject.AddEventHandler(this.ValueId, HtmlEvent.KeyUp, this.TextBox_KeyUp, true);
            this.BindedObject.AddEventHandler(this.labelWrapperId, HtmlEvent.KeyUp, this.TextBox_KeyUp, true);
            this.BindedObject.AddEventHandler(this._decimalsId, HtmlEvent.KeyUp, this.TextBox_KeyUp, true);
            this.BindedObject.AddEventHandler(this.ValueId, HtmlEvent.Blur, this.OnBlur, true);
            this.BindedObject.AddEventHandler(this.ValueId, HtmlEvent.Paste, this.OnValuePaste, true);
            this.BindedObject.AddEventHandler(this.labelWrapperId, HtmlEvent.MouseDown, this.OnArrowMouseDwn, true);
            this.BindedObject.AddEventHandler(this._decimalsId, HtmlEvent.MouseDown, this.OnArrowMouseUp, true);
            this.BindedObject.AddEventHandler(this.ValueId, HtmlEvent.Focus, ValueId_Focus, true);
        }

        protected override void UnsubscribeEvents()
        {
            this.BindedObject.RemoveEventHandler(this.ValueId, HtmlEvent.Change, OnChange);
            this.BindedObject.RemoveEventHandler(this.ValueId, HtmlEvent.Input, OnInput);
            this.BindedObject.RemoveEventHandler(this.ValueId, HtmlEvent.KeyUp, this.TextBox_KeyUp);
            this.BindedObject.RemoveEventHandler(this.ValueId, HtmlEvent.Blur, this.OnBlur);
            this.BindedObject.RemoveEventHandler(this.ValueId, HtmlEvent.Paste, this.OnValuePaste);
            this.BindedObject.RemoveEventHandler(this.labelWrapperId, HtmlEvent.MouseDown, this.OnArrowMouseDwn);
            this.BindedObject.RemoveEventHandler(this._decimalsId, HtmlEvent.MouseDown, this.OnArrowMouseUp);
            this.BindedObject.RemoveEventHandler(this.ValueId, HtmlEvent.Focus, ValueId_Focus);
        }
        
        public override ValidateResult IsValid()
        {
            return IsValueValid(Value);
        }
        #endregion

        #region Public methods

        public void FocusAndContinueEditing(decimal initialValue)
        {
            _externalValue = initialValue.ToString(_.externalValueFormat);
            this.Focus();
            this.Value = initialValue;
        }

        public override void SetError(string errorText)
        {
            base.SetError(errorText);
            BindedObject.UpdateHtml(this._errorTextId, (errorText == string.Empty) ? HtmlAction.Hide : HtmlAction.Show, cls.m_flexTransition_flexEl_flexElHide);
        }
        #endregion

        #region Private methods

        private ValidateResult IsValueValid(decimal value)
        {
            if (value < this.Minimum)
            {
                return new ValidateResult { State = ValidateState.Error, Reason = loc.Common.Numeric.Validate.MinimumError };
            }

            if (value > this.Maximum)
            {
                return new ValidateResult { State = ValidateState.Error, Reason = loc.Common.Numeric.Validate.MaximumError };
            }

            if (this.Increment != 0 && value % this.Increment != 0)
            {
                return new ValidateResult { State = ValidateState.Error, Reason = $"{loc.Common.Numeric.Validate.IncrementError}{this.Increment}{loc.Common.Numeric.Validate.IncrementErrorEnd}" };
            }

            return new ValidateResult { State = ValidateState.NoError };
        }

        private void InternalSetText(string text, Action<decimal> success = null)
        {
            var rawText = text;
            InternalSetLabel(rawText);

            if (string.IsNullOrEmpty(rawText))
            {
                SetError(loc.Common.Numeric.Validate.WrongFormatError);
                return;
            }

            var cleanText = rawText;
            foreach (Match item in _filterRegex.Matches(rawText))
            {
                cleanText = cleanText.Replace(item.Value, "");
            }
            cleanText = cleanText.TrimStart(' ').TrimEnd(' ');

            if (cleanText.Length != rawText.Length)
                InternalSetText(cleanText);

            if (string.IsNullOrEmpty(cleanText))
            {
                SetError(loc.Common.Numeric.Validate.WrongFormatError);
                return;
            }

            if (!Decimal.TryParse(cleanText, System.Globalization.NumberStyles.Number, CurrentCulture, out var result))
            {
                SetError(loc.Common.Numeric.Validate.NotANumberError + cleanText);
                return;
            }
            
            var validationResult = IsValueValid(result);


            if (validationResult.State == ValidateState.NoError)
            {
                SetError(string.Empty);
                success?.Invoke(result);
            }
            else
            {
                SetError(validationResult.Reason);
            }
        }

        protected void OnChange(string elementId, object args)
        {
            InternalSetText(args.ToString(), SetValue);
        }

        protected virtual void OnInput(string elementId, object args)
        {
            InternalSetText(args.ToString(), null);
        }

        private void TextBox_KeyUp(string elementId, object args)
        {
            if (!this.Enabled)
                return;

            if (!IsFocused)
                return;
            if (!(args is int key))
                return;

            if (key == kUpArrow)
            {
                this.ArrowUp();
            }
            else if (key == kDownArrow)
            {
                this.ArrowDown();
            }

        }

        protected virtual void OnBlur(string elementId, object args)
        {
            IsFocused = false;
            this.InternalSetValue(Value);
            SetError(string.Empty);
        }

        private void OnValuePaste(string elementId, object args)
        {
            if (!(args is System.Dynamic.ExpandoObject dictionary))
                return;

            dynamic clipData = dictionary;

            switch ((int)clipData.key)
            {
                case kUpArrow:
                    ArrowUp();
                    break;
                case kDownArrow:
                    ArrowDown();
                    break;
                default:
                    break;
            }
        }

        private void OnArrowMouseUp(string elementId, object args)
        {
            if (!this.Enabled)
                return;
            ArrowDown();
        }
        
        private void OnArrowMouseDwn(string elementId, object args)
        {
            if (!this.Enabled)
                return;
            ArrowUp();
        }

        private void ValueId_Focus(string elementId, object args)
        {
            IsFocused = true;

            if (!string.IsNullOrEmpty(_externalValue))
            {
                _externalValue = null;
                return;
            }

            this.BindedObject.UpdateHtml(this.ValueId, HtmlAction.SetSelectAll, string.Empty);
        }

        private void ArrowUp()
        {
            this.SetError(string.Empty);
            Value = Value + this.Increment;
        }

        private void ArrowDown()
        {
            this.SetError(string.Empty);
            Value = Value - this.Increment;
        }

        private decimal SetValueWithRestrictions(decimal raw)
        {
            if (raw < Minimum)
                raw = Minimum;
            else if (raw > Maximum)
                raw = Maximum;
            else
            if (Increment > 0)
            {
                var add = raw % Increment;
                raw -= add;
            }
            raw = Math.Round(raw, DecimalPlaces);
            return raw;

        }

        private void InternalSetValue(decimal newValue)
        {
            var text = System.String.IsNullOrEmpty(_externalValue) ? System.String.Format(CurrentCulture, this._decimalsFormat, newValue) : _externalValue;
            InternalSetText(text);
        }

        private void InternalSetText(string text = "")
        {
            BindedObject.UpdateHtml(this.ValueId, HtmlAction.SetValueString, text);
            
            this.InternalSetLabel(text);
        }

        private void InternalSetLabel(string text)
        {
            BindedObject.UpdateHtml(this._errorWrapperId, HtmlAction.SetInnerHtml, text);
        }

        private void CreateDecimalsHelper()
        {
            this._decimalsFormat = $@"{"{0:n"}{DecimalPlaces}{@"}"}";
        }

        private void CreateAllowedSymbols()
        {
            var symbols = GetAllowedSymbols();
            var mask = String.Join(string.Empty, symbols);
            this._filterRegex = new Regex("["
                 + mask
                 + "]");
        }

        private IEnumerable<string> GetAllowedSymbols()
        {
            var culture = this.CurrentCulture;
            if (!string.IsNullOrEmpty(culture.NumberFormat.NumberGroupSeparator))
                yield return _.Groops + culture.NumberFormat.NumberGroupSeparator;
            if (!string.IsNullOrEmpty(culture.NumberFormat.NumberDecimalSeparator))
                yield return _.Groops + culture.NumberFormat.NumberDecimalSeparator;
            if (!string.IsNullOrEmpty(culture.NumberFormat.NegativeSign))
                yield return _.Groops + culture.NumberFormat.NegativeSign;
            if (!string.IsNullOrEmpty(culture.NumberFormat.PositiveSign))
                yield return _.Groops + culture.NumberFormat.PositiveSign;
        }

        private void InternalSetDimension()
        {
            BindedObject.UpdateHtml(this._dimensionId, HtmlAction.SetInnerHtml, Dimension);
        }

        private void SetValue(decimal value)
        {
            this.Value = value;
        }
        #endregion
    }
}
