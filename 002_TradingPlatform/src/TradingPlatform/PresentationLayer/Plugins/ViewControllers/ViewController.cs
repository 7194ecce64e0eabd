/*
 * Base for controls bound to one element of an HTML view: state changes become UpdateHtml calls on
 * the IHtmlBindable, aimed at ids derived from ElementId. Initialize and Populate run the
 * OnInitialize and OnPopulate hooks with events suspended, so changes made during setup raise
 * nothing. Subclasses report user edits through OnValueChanged, which validates with IsValid, sets
 * or clears the error class, raises ValueChanged and then tries the bound Command. Bindable
 * properties update the page only when SetValue reports a change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Input;

using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.DataBinding.Extensions;
using BindableAttribute = TradingPlatform.BusinessLayer.DataBinding.BindableAttribute;


namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public partial class ViewController : BindableView, ICommandBindableEntity
    {
        #region Constants (6)

        /// <summary>
        /// Visible toggles CLASS_NONE on VisibilityElementId or MainElementId, while Hidden toggles
        /// CLASS_HIDDEN on ElementId itself, so the two are independent classes that may sit on
        /// different elements.
        /// </summary>
        public const string CLASS_NONE = "none";
        protected const string CLASS_DISABLED = "disabled";
        protected const string CLASS_ACTIVE = "active";
        protected const string CLASS_ERROR = "error";
        private const string CLASS_HIDDEN = "hidden";
        private const string CLASS_SLIMMODE = "slimMode";
        /// <summary>
        /// Suffixes of the ids of a control's parts, and the names of the script event's fields, as
        /// the page templates define them.
        /// </summary>
        protected const string LABEL_EXTENSION = "LABEL_EXTENSION";
        protected const string HTML_COMBO_CLASS = "HTML_COMBO_CLASS";
        protected const string HTML_INPUT_CLASS = "HTML_INPUT_CLASS";
        protected const string HTML_EMPTY_STRING = "HTML_EMPTY_STRING";
        protected const string JS_EVENT_KEY_CODE = "JS_EVENT_KEY_CODE";
        protected const string JS_ENTER_BUTTON = "JS_ENTER_BUTTON";
        #endregion

        #region Fields (17)

        private readonly IHtmlBindable bindedObject;
        private readonly string elementId;

        private object tag;

        private bool enabled;
        private bool visible;
        private bool hidden;
        private string tooltip;
        private string error;
        private bool slimModeEnabled;

        /// <summary>
        /// Backing delegate for ValueChanged, invoked from OnValueChanged.
        /// </summary>
        private ViewControllerValueChangedHandler mValueChanged;
        protected readonly string LabelId;
        protected readonly string ValueId;
        protected string ContainerId;
        private IPlugin mOwnerPlugin;
        /// <summary>
        /// A plain flag, not a counter: a single ReleaseEvents clears it however many SuspendEvents
        /// came before, and OnValueChanged returns at once while it is set.
        /// </summary>
        protected bool SuspendEventsEnabled;
        /// <summary>
        /// Element that visibility changes target; null means MainElementId.
        /// </summary>
        private string mVisibilityElementId;
        private ICommand command;
        #endregion

        #region Properties (9)

        protected IHtmlBindable BindedObject => bindedObject;

        public string ElementId => elementId;

        /// <summary>
        /// Asks the page for the main element's screen rectangle and blocks on the result. An
        /// exception is logged, and both a failure and a non-Rectangle result give Rectangle.Empty.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                Rectangle empty = Rectangle.Empty;
                try
                {
                    object result = BindedObject.GetHtmlValue(MainElementId, HtmlGetValueAction.GetElementScreenRectangle).Result;
                    if (result is Rectangle)
                    {
                        Rectangle rectangle = (Rectangle)result;
                        empty = rectangle;
                    }
                }
                catch (Exception exception)
                {
                    Core.Instance.Loggers.Log(exception, null, LoggingLevel.Error, null);
                }

                return empty;
            }
        }

        [Bindable("command")]
        public ICommand Command
        {
            get => command;
            set => SetValue(ref command, value);
        }

        /// <summary>
        /// Each read queries the page through Bounds and returns 0 when that fails. The setter
        /// sends the number as text.
        /// </summary>
        public virtual int Width
        {
            get => Bounds.Width;
            set => BindedObject.UpdateHtml(MainElementId, HtmlAction.SetWidth, value.ToString());
        }

        public virtual object Tag //GUI associated object. It doesn't matter what type it is.
        {
            get => tag;

            set => tag = value;
        }

        /// <summary>
        /// Target of the tooltip, focus, error class, enabled state and the class helpers. By
        /// default it is ValueId, for example "price.Value".
        /// </summary>
        protected virtual string MainElementId => ValueId;

        public IPlugin OwnerPlugin
        {
            get => mOwnerPlugin;

            set => mOwnerPlugin = value;
        }

        public string VisibilityElementId
        {
            get => mVisibilityElementId;

            set => mVisibilityElementId = value;
        }

        #endregion
        #region Bindable-properties (6)

        [Bindable("enabled")]
        public bool Enabled
        {
            get => enabled;

            set
            {
                // UpdateEnability runs only when the value actually changes; subclasses override
                // it to pass the state on to their children.
                if (!SetValue(ref enabled, value)) { return; }

                UpdateEnability();
            }
        }

        [Bindable("visible")]
        public bool Visible
        {
            get => visible;

            set
            {
                if (!SetValue(ref visible, value)) { return; }

                UpdateVisibility();
            }
        }

        [Bindable("hidden")]
        public bool Hidden
        {
            get => hidden;

            set
            {
                if (!SetValue(ref hidden, value)) { return; }

                UpdateHidden();
            }
        }

        [Bindable("tooltip")]
        public virtual string Tooltip
        {
            get => tooltip;

            set
            {
                if (!SetValue(ref tooltip, value)) { return; }

                // Pushes the stored text to the main element only when the text has changed.
                BindedObject.UpdateHtml(MainElementId, HtmlAction.SetTooltip, tooltip);
            }
        }

        [Bindable("error")]
        public virtual string Error
        {
            // Stores the text without touching the page; SetError is what adds or removes the
            // error class.
            get => error;
            set => SetValue(ref error, value);
        }

        [Bindable("isSlimModeEnabled")]
        public virtual bool SlimModeEnabled
        {
            get => slimModeEnabled;

            set
            {
                if (!SetValue(ref slimModeEnabled, value)) { return; }

                // Slim mode goes on the container, not on the main element.
                BindedObject.UpdateHtml(ContainerId, slimModeEnabled ? HtmlAction.AddClass: HtmlAction.RemoveClass, CLASS_SLIMMODE);
            }
        }
        #endregion
        #region Events (1)

        public event ViewControllerValueChangedHandler ValueChanged
        {
            add
            {
                ViewControllerValueChangedHandler valueChanged = mValueChanged;
                ViewControllerValueChangedHandler viewControllerValueChangedHandler;
                do
                {
                    viewControllerValueChangedHandler = valueChanged;
                    ViewControllerValueChangedHandler value2 = (ViewControllerValueChangedHandler)Delegate.Combine(viewControllerValueChangedHandler, value);
                    valueChanged = System.Threading.Interlocked.CompareExchange(ref mValueChanged, value2, viewControllerValueChangedHandler);
                } while (valueChanged != viewControllerValueChangedHandler);
            }
            remove
            {
                ViewControllerValueChangedHandler valueChanged = mValueChanged;
                ViewControllerValueChangedHandler viewControllerValueChangedHandler;
                do
                {
                    viewControllerValueChangedHandler = valueChanged;
                    ViewControllerValueChangedHandler value2 = (ViewControllerValueChangedHandler)Delegate.Remove(viewControllerValueChangedHandler, value);
                    valueChanged = System.Threading.Interlocked.CompareExchange(ref mValueChanged, value2, viewControllerValueChangedHandler);
                } while (valueChanged != viewControllerValueChangedHandler);
            }
        }

        #endregion
        #region Constructors (1)

        /// <summary>
        /// Part ids follow from elementId, for example "price" gives "price.Label", "price.Value"
        /// and "price.Container".
        /// </summary>
        public ViewController(IHtmlBindable bindedObject, string elementId)
        {
            this.bindedObject = bindedObject;
            this.elementId = elementId;

            LabelId = ElementId + ".Label";
            ValueId = ElementId + ".Value";
            ContainerId = ElementId + ".Container";
        }

        #endregion
        #region Public Methods (11)

        /// <summary>
        /// The fields start false, so the first Initialize always changes Enabled and Visible and
        /// sends both states to the page. Exceptions are caught without logging, and finally clears
        /// the suspension in every case.
        /// </summary>
        public void Initialize()
        {
            SuspendEvents();

            try
            {
                OnInitialize();

                Enabled = true;
                Visible = true;

                SubscribeEvents();
            }
            catch
            {
            }
            finally
            {
                ReleaseEvents();
            }
        }

        /// <summary>
        /// Unlike Initialize, this logs any exception from OnPopulate before releasing events.
        /// </summary>
        public void Populate()
        {
            SuspendEvents();

            try
            {
                OnPopulate();
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex, null, LoggingLevel.Error, null);
            }
            finally
            {
                ReleaseEvents();
            }
        }

        public override void Dispose()
        {
            UnsubscribeEvents();

            base.Dispose();
        }

        /// <summary>
        /// Default is always valid; overriding it lets OnValueChanged reject a value and show its
        /// reason.
        /// </summary>
        public virtual ValidateResult IsValid()
        {
            return new ValidateResult
            {
                State = ValidateState.Valid
            };
        }

        public virtual void Focus()
        {
            BindedObject.UpdateHtml(MainElementId, HtmlAction.CallFocus, null);
        }

        /// <summary>
        /// Scrolls ElementId itself, not MainElementId, by running a script on the page; the id is
        /// placed inside the script's quotes.
        /// </summary>
        public void ScrollIntoView()
        {
            BindedObject.UpdateHtml("scrollIntoView", HtmlAction.InvokeJs, "document.getElementById('" + ElementId + "').scrollIntoView({behavior: 'smooth', block: 'center'})");
        }

        /// <summary>
        /// An empty string removes the error class; any other text, null included, adds it. Error
        /// is stored in both cases.
        /// </summary>
        public virtual void SetError(string errorText)
        {
            Error = errorText;

            BindedObject.UpdateHtml(MainElementId, errorText == string.Empty ? HtmlAction.RemoveClass : HtmlAction.AddClass, CLASS_ERROR);
        }

        /// <summary>
        /// Overloads without an element id act on MainElementId.
        /// </summary>
        public void AddClass(string className)
        {
            AddClass(className, MainElementId);
        }
        public void AddClass(string className, string elementId)
        {
            BindedObject.UpdateHtml(elementId, HtmlAction.AddClass, className);
        }
        public void RemoveClass(string className)
        {
            RemoveClass(className, MainElementId);
        }
        public void RemoveClass(string className, string elementId)
        {
            BindedObject.UpdateHtml(elementId, HtmlAction.RemoveClass, className);
        }
        #endregion
        #region Protected Methods (8)

        /// <summary>
        /// Empty hooks that subclasses override; OnInitialize and OnPopulate run with events
        /// suspended.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }
        protected virtual void OnPopulate()
        {
        }
        protected virtual void SubscribeEvents()
        {
        }
        protected virtual void UnsubscribeEvents()
        {
        }
        protected void SuspendEvents()
        {
            SuspendEventsEnabled = true;
        }
        protected void ReleaseEvents()
        {
            SuspendEventsEnabled = false;
        }

        protected virtual void UpdateEnability()
        {
            // Sends the negated state through bool.ToString, so a disabled control gets "True" and
            // an enabled one gets "False".
            BindedObject.UpdateHtml(MainElementId, HtmlAction.SetDisabled, (!Enabled).ToString());
        }

        protected virtual void UpdateVisibility()
        {
            BindedObject.UpdateHtml(VisibilityElementId ?? MainElementId, visible ? HtmlAction.RemoveClass : HtmlAction.AddClass, CLASS_NONE);
        }
        #endregion
        #region Private Methods (1)

        private void UpdateHidden()
        {
            BindedObject.UpdateHtml(ElementId, hidden ? HtmlAction.AddClass : HtmlAction.RemoveClass, CLASS_HIDDEN);
        }
        #endregion
        #region Protected Methods (1)

        /// <summary>
        /// If events are suspended it returns before validating. An invalid result shows its reason
        /// and stops, so neither the handlers nor the command run. A valid result clears the error,
        /// and a null controller becomes this one.
        /// </summary>
        protected void OnValueChanged(ViewController controller = null)
        {
            if (SuspendEventsEnabled)
            {
                return;
            }
            ValidateResult validateResult = IsValid();
            if (validateResult.State == ValidateState.Invalid)
            {
                SetError(validateResult.Reason);
                return;
            }

            SetError(string.Empty);

            if(controller == null)
            {
                controller = this;
            }

            // Handler exceptions are logged rather than thrown, so the command is still tried
            // afterwards.
            try
            {
                mValueChanged?.Invoke(controller);
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex, null, LoggingLevel.Error, null);
            }

            // The bound Command receives the same controller the handlers were given.
            this.TryExecuteCommand(controller);
        }
        #endregion
    }
}
