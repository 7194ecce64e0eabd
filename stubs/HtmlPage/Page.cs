// Stand-in for the browser that draws the platform's HTML views, a host renderer that can't be had here.
// It keeps the page that the view controllers fill through IHTMLNativeControl and shows it plainly,
// one row per element. There is no HTML, CSS or script engine, and the templates' markup is not in the
// first commit: an inserted template is an element that records its template name.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace HtmlPage
{
    /// <summary>
    /// The page of a plugin's window: per element its text, value, check state, visibility, enabled
    /// state, classes and attributes, and the handlers registered per element and event. It is shown
    /// as rows: a label, a text box, a check box, or a button for an element that handles a click. A
    /// user's edit, check or click calls the element's handlers with the value, as the browser would.
    /// </summary>
    public sealed class Page : Panel, IHTMLNativeControl
    {
        /// <summary>
        /// Events that no edit, check or click raises.
        /// </summary>
        private static readonly HashSet<string> PassiveEvents = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "focus", "blur", "keyup", "mousedown", "mouseup", "contextmenu", "oncontextmenu", "onkeypress", "onmousedown", "paste",
            KeyDownEvent, KeyUpEvent, FocusLostEvent,
        };

        private static readonly HashSet<string> EditEvents = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "input", "change", "onchange" };

        private static readonly HashSet<string> ClickEvents = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "click", "onclick" };

        /// <summary>
        /// The page script's reports of a key going down or up on the page (the key's code as
        /// "hotkey") and of the page losing the focus, under the names the hotkey editor listens to.
        /// </summary>
        private const string KeyDownEvent = "hotkeys_clear", KeyUpEvent = "hotkeys_unfocused", FocusLostEvent = "hotkeys_focused";

        private enum Kind { None, Label, Check, Edit, Button }

        private sealed class Element
        {
            public string Id, Template, Text, Value, Tooltip;
            public Element Parent;
            public bool? Checked;
            public bool Shown = true, Disabled, Inserted;
            public Color Background = Color.Empty;
            public readonly HashSet<string> Classes = new HashSet<string>();
            public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
            public readonly List<KeyValuePair<string, JavaScriptHandler>> Handlers = new List<KeyValuePair<string, JavaScriptHandler>>();
            public readonly List<Element> Children = new List<Element>();
            public Control Row;
            public Kind RowKind;
        }

        private readonly object sync = new object();
        private readonly Dictionary<string, Element> elements = new Dictionary<string, Element>();
        private readonly List<Element> roots = new List<Element>();
        private Size contentSize;
        private bool dirty, syncing;
        private Element focusRequest;
        private Form form;

        public Page()
        {
            this.AutoScroll = true;
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// The template the plugin loaded, kept as its path; nothing renders it.
        /// </summary>
        public string TemplatePath { get; private set; }

        public bool FocusedNative => this.ContainsFocus;

        public void LoadHTML(string templatePath, string html = null, string pluginFolderName = null) => this.TemplatePath = templatePath;

        /// <summary>
        /// No renderer asks for the page's images and styles.
        /// </summary>
        public void RegisterResource(string path, Stream stream)
        {
        }

        public void Redraw() => this.MarkDirty();

        public void AddEventHandler(string elementId, string eventName, JavaScriptHandler handler, bool stopPropogation = true, bool addPrefix = false)
        {
            lock (this.sync)
                this.GetOrCreate(elementId).Handlers.Add(new KeyValuePair<string, JavaScriptHandler>(eventName, handler));
            this.MarkDirty();
        }

        public void RemoveEventHandler(string elementId, string eventName, JavaScriptHandler handler)
        {
            lock (this.sync)
                if (elementId != null && this.elements.TryGetValue(elementId, out Element element))
                    element.Handlers.RemoveAll(h => h.Key == eventName && Equals(h.Value, handler));
            this.MarkDirty();
        }

        public void InsertTemplate(string templateName, string elementId, string parentNodeId = null, HtmlInsertPosition position = HtmlInsertPosition.BeforeEnd)
        {
            lock (this.sync)
            {
                Element parent = parentNodeId == null ? null : this.GetOrCreate(parentNodeId);
                if (elementId != null && this.elements.TryGetValue(elementId, out Element old))
                    this.Remove(old);
                var element = new Element { Id = elementId ?? templateName + "#" + this.elements.Count, Template = templateName, Inserted = true };
                element.Parent = parent ?? this.PrefixParent(element.Id);
                List<Element> siblings = element.Parent?.Children ?? this.roots;
                siblings.Insert(position == HtmlInsertPosition.AfterBegin ? 0 : siblings.Count, element);
                this.elements[element.Id] = element;
            }
            this.MarkDirty();
        }

        public void UpdateHtml(string elementId, HtmlAction htmlAction, string value = null)
        {
            if (elementId == null)
                return;
            lock (this.sync)
            {
                if (htmlAction == HtmlAction.RemoveElement)
                {
                    if (this.elements.TryGetValue(elementId, out Element removed))
                        this.Remove(removed);
                }
                else if (htmlAction != HtmlAction.InvokeJs && htmlAction != HtmlAction.AssignFunction)
                    Apply(this.GetOrCreate(elementId), htmlAction, value);
                if (htmlAction == HtmlAction.CallFocus)
                    this.focusRequest = this.elements[elementId];
            }
            this.MarkDirty();
        }

        /// <summary>
        /// The script actions (InvokeJs, AssignFunction, Open, Close, InsertBefore, RemoveBefore,
        /// SetSelectAll) change nothing that the page keeps.
        /// </summary>
        private void Apply(Element element, HtmlAction action, string value)
        {
            switch (action)
            {
                case HtmlAction.AddClass:
                    element.Classes.Add(value ?? string.Empty);
                    break;
                case HtmlAction.RemoveClass:
                    element.Classes.Remove(value ?? string.Empty);
                    break;
                case HtmlAction.SetClass:
                    element.Classes.Clear();
                    foreach (string name in (value ?? string.Empty).Split(' ').Where(n => n.Length > 0))
                        element.Classes.Add(name);
                    break;
                case HtmlAction.Show:
                    element.Shown = true;
                    break;
                case HtmlAction.Hide:
                    element.Shown = false;
                    break;
                case HtmlAction.SetVisible:
                    element.Shown = !IsOff(value);
                    break;
                case HtmlAction.SetHidden:
                    element.Shown = !IsOn(value);
                    break;
                case HtmlAction.SetDisabled:
                    element.Disabled = IsOn(value);
                    break;
                case HtmlAction.SetChecked:
                    element.Checked = IsOn(value);
                    break;
                case HtmlAction.SetInnerHtml:
                    element.Text = value;
                    foreach (Element child in element.Children.Where(c => c.Inserted).ToList())
                        this.Remove(child);
                    break;
                case HtmlAction.SetValueString:
                    element.Value = value;
                    break;
                case HtmlAction.SetTooltip:
                    element.Tooltip = value;
                    break;
                case HtmlAction.SetBackgroundColor:
                    element.Background = ParseColor(value);
                    break;
                case HtmlAction.SetAttributeFor:
                case HtmlAction.SetAttributeName:
                case HtmlAction.SetAttributePlaceHolder:
                case HtmlAction.SetAttributeStyle:
                case HtmlAction.SetAttributeStyleLeft:
                case HtmlAction.SetAttributeType:
                case HtmlAction.SetWidth:
                    element.Attributes[action.ToString()] = value;
                    break;
            }
        }

        public NativeJavascriptResponse GetHtmlValue(string elementId, HtmlGetValueAction htmlAction, string additionalParam = null)
        {
            object result = null;
            switch (htmlAction)
            {
                case HtmlGetValueAction.GetWindowSize:
                    result = additionalParam == "height" ? this.contentSize.Height : this.contentSize.Width;
                    break;
                case HtmlGetValueAction.IsElementExists:
                    lock (this.sync)
                        result = elementId != null && this.elements.ContainsKey(elementId);
                    break;
                case HtmlGetValueAction.IsAnyInputFocused:
                    result = this.OnUi(() => this.Controls.OfType<TextBox>().Any(t => t.Focused));
                    break;
                case HtmlGetValueAction.GetElementScreenRectangle:
                    result = this.OnUi(() => this.ScreenRectangle(elementId));
                    break;
            }
            return new NativeJavascriptResponse { Success = true, Result = result };
        }

        /// <summary>
        /// The screen rectangle of the element's row, else of the nearest row around it, else of the page.
        /// </summary>
        private Rectangle ScreenRectangle(string elementId)
        {
            Element element;
            lock (this.sync)
                this.elements.TryGetValue(elementId ?? string.Empty, out element);
            for (Element e = element; e != null; e = e.Parent)
            {
                Control row = e.Row ?? Descendants(e).Select(d => d.Row).FirstOrDefault(r => r != null && r.Visible);
                if (row != null && row.Visible)
                    return this.RectangleToScreen(row.Bounds);
            }
            return this.RectangleToScreen(this.ClientRectangle);
        }

        private T OnUi<T>(Func<T> read) => this.IsHandleCreated && this.InvokeRequired ? (T)this.Invoke(read) : read();

        private Element GetOrCreate(string id)
        {
            if (this.elements.TryGetValue(id, out Element element))
                return element;
            element = new Element { Id = id, Parent = this.PrefixParent(id) };
            (element.Parent?.Children ?? this.roots).Add(element);
            this.elements[id] = element;
            return element;
        }

        /// <summary>
        /// A control's parts are named by its id and a suffix, so an element that was not inserted
        /// under a parent stands in the longest element whose id begins its own.
        /// </summary>
        private Element PrefixParent(string id)
        {
            Element parent = null;
            foreach (Element candidate in this.elements.Values)
                if (candidate.Id.Length < id.Length && id.StartsWith(candidate.Id, StringComparison.Ordinal) && (parent == null || candidate.Id.Length > parent.Id.Length))
                    parent = candidate;
            return parent;
        }

        private void Remove(Element element)
        {
            (element.Parent?.Children ?? this.roots).Remove(element);
            foreach (Element e in Descendants(element).Concat(new[] { element }).ToList())
            {
                this.elements.Remove(e.Id);
                if (e.Row != null)
                {
                    Control row = e.Row;
                    e.Row = null;
                    this.BeginInvokeSafe(() => { this.Controls.Remove(row); row.Dispose(); });
                }
            }
        }

        private static IEnumerable<Element> Descendants(Element element) => element.Children.SelectMany(c => new[] { c }.Concat(Descendants(c)));

        private static bool IsOn(string value) => bool.TryParse(value, out bool on) ? on : string.Equals(value, "hidden", StringComparison.OrdinalIgnoreCase);

        private static bool IsOff(string value) => bool.TryParse(value, out bool on) ? !on : string.Equals(value, "hidden", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "none", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A colour as the page takes it: its numbers in red, green, blue and alpha order (alpha
        /// from 0 to 1), or a named or #rrggbb colour.
        /// </summary>
        private static Color ParseColor(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return Color.Empty;
            var numbers = Regex.Matches(value, @"\d+(\.\d+)?").Cast<Match>().Select(m => double.Parse(m.Value, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            if (numbers.Count >= 3)
                return Color.FromArgb(numbers.Count > 3 ? (int)Math.Round(Math.Min(1, numbers[3]) * 255) : 255, (int)numbers[0] & 255, (int)numbers[1] & 255, (int)numbers[2] & 255);
            try
            {
                return ColorTranslator.FromHtml(value.Trim());
            }
            catch (Exception)
            {
                return Color.Empty;
            }
        }

        private static string Plain(string html) => html == null ? string.Empty : WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")).Trim();

        private static bool Visible(Element element)
        {
            for (Element e = element; e != null; e = e.Parent)
                if (!e.Shown || e.Classes.Contains(PresentationLayerClassNone) || e.Classes.Contains("hidden"))
                    return false;
            return true;
        }

        private const string PresentationLayerClassNone = TradingPlatform.PresentationLayer.Plugins.ViewControllers.ViewController.CLASS_NONE;

        /// <summary>
        /// A check box once the element has a check state; a text box where it takes an edit or has a
        /// value and only events of hidden names; a button where it handles a click; else a label of
        /// its text.
        /// </summary>
        private static Kind KindOf(Element element)
        {
            if (element.Checked.HasValue)
                return Kind.Check;
            List<string> active = element.Handlers.Select(h => h.Key).Where(n => !PassiveEvents.Contains(n ?? string.Empty)).ToList();
            if (active.Any(EditEvents.Contains) || (element.Value != null && active.Count > 0 && !active.Any(ClickEvents.Contains)))
                return Kind.Edit;
            if (active.Count > 0)
                return Kind.Button;
            return string.IsNullOrWhiteSpace(Plain(element.Text ?? element.Value)) && element.Background.IsEmpty ? Kind.None : Kind.Label;
        }

        private void MarkDirty()
        {
            lock (this.sync)
            {
                if (this.dirty)
                    return;
                this.dirty = true;
            }
            this.BeginInvokeSafe(this.Sync);
        }

        private void BeginInvokeSafe(Action action)
        {
            if (this.IsHandleCreated && !this.IsDisposed)
                this.BeginInvoke(action);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.BeginInvoke((Action)this.Sync);
        }

        /// <summary>
        /// The page's keys go to the script's key reports while no text box has the focus.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (this.form != null)
            {
                this.form.KeyDown -= this.OnFormKeyDown;
                this.form.KeyUp -= this.OnFormKeyUp;
                this.form.Deactivate -= this.OnFormDeactivate;
            }
            this.form = this.FindForm();
            if (this.form != null)
            {
                this.form.KeyDown += this.OnFormKeyDown;
                this.form.KeyUp += this.OnFormKeyUp;
                this.form.Deactivate += this.OnFormDeactivate;
            }
        }

        private void OnFormKeyDown(object sender, KeyEventArgs e) => this.ReportKey(KeyDownEvent, e);

        private void OnFormKeyUp(object sender, KeyEventArgs e) => this.ReportKey(KeyUpEvent, e);

        private void OnFormDeactivate(object sender, EventArgs e) => this.FireAll(FocusLostEvent, null);

        private void ReportKey(string eventName, KeyEventArgs e)
        {
            if (this.form?.ActiveControl is TextBox)
                return;
            IDictionary<string, object> data = new ExpandoObject();
            data["hotkey"] = (int)e.KeyCode;
            this.FireAll(eventName, data);
        }

        private void FireAll(string eventName, object args)
        {
            List<KeyValuePair<string, JavaScriptHandler>> handlers;
            lock (this.sync)
                handlers = this.elements.Values.SelectMany(el => el.Handlers.Where(h => h.Key == eventName).Select(h => new KeyValuePair<string, JavaScriptHandler>(el.Id, h.Value))).ToList();
            foreach (var handler in handlers)
                Call(handler.Value, handler.Key, args);
        }

        /// <summary>
        /// A user's edit, check or click: the element's handlers of the events it raises, with the value.
        /// </summary>
        private void Fire(Element element, object value)
        {
            List<JavaScriptHandler> handlers;
            lock (this.sync)
                handlers = element.Handlers.Where(h => !PassiveEvents.Contains(h.Key ?? string.Empty)).Select(h => h.Value).ToList();
            foreach (JavaScriptHandler handler in handlers)
                Call(handler, element.Id, value);
        }

        private static void Call(JavaScriptHandler handler, string elementId, object args)
        {
            try
            {
                handler(elementId, args);
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Brings the rows in line with the page: rows are made or replaced as the elements' kinds
        /// change, filled, and laid out in the page's order, indented by depth.
        /// </summary>
        private void Sync()
        {
            List<(Element element, int depth)> order = new List<(Element, int)>();
            lock (this.sync)
            {
                this.dirty = false;
                void Walk(IEnumerable<Element> list, int depth)
                {
                    foreach (Element e in list)
                    {
                        order.Add((e, depth));
                        Walk(e.Children, depth + 1);
                    }
                }
                Walk(this.roots, 0);
            }
            this.syncing = true;
            this.SuspendLayout();
            try
            {
                int y = 4, width = 0;
                foreach ((Element element, int depth) in order)
                {
                    Kind kind;
                    lock (this.sync)
                        kind = KindOf(element);
                    if (element.Row != null && element.RowKind != kind)
                    {
                        this.Controls.Remove(element.Row);
                        element.Row.Dispose();
                        element.Row = null;
                    }
                    if (kind == Kind.None)
                        continue;
                    if (element.Row == null)
                    {
                        element.Row = this.CreateRow(element, kind);
                        element.RowKind = kind;
                        this.Controls.Add(element.Row);
                    }
                    Control row = element.Row;
                    this.Fill(element, row);
                    row.Visible = Visible(element);
                    if (!row.Visible)
                        continue;
                    row.Location = new Point(4 + Math.Min(depth, 12) * 6 + this.AutoScrollPosition.X, y + this.AutoScrollPosition.Y);
                    y += row.Height + 2;
                    width = Math.Max(width, row.Right - this.AutoScrollPosition.X);
                }
                this.contentSize = new Size(width + 8, y + 4);
                if (this.focusRequest?.Row != null)
                    this.focusRequest.Row.Focus();
                this.focusRequest = null;
            }
            finally
            {
                this.ResumeLayout();
                this.syncing = false;
            }
        }

        private Control CreateRow(Element element, Kind kind)
        {
            switch (kind)
            {
                case Kind.Check:
                    var check = new CheckBox { AutoSize = true };
                    check.CheckedChanged += (s, e) =>
                    {
                        if (this.syncing)
                            return;
                        element.Checked = check.Checked;
                        this.Fire(element, check.Checked);
                    };
                    return check;
                case Kind.Edit:
                    var edit = new TextBox { Width = 220 };
                    void Commit()
                    {
                        if (this.syncing || edit.Text == (element.Value ?? string.Empty))
                            return;
                        element.Value = edit.Text;
                        this.Fire(element, edit.Text);
                    }
                    edit.KeyDown += (s, e) =>
                    {
                        if (e.KeyCode == Keys.Enter)
                            Commit();
                    };
                    edit.Leave += (s, e) => Commit();
                    return edit;
                case Kind.Button:
                    var button = new Button { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
                    button.Click += (s, e) => this.Fire(element, null);
                    return button;
                default:
                    return new Label { AutoSize = true };
            }
        }

        private void Fill(Element element, Control row)
        {
            string text, value, tooltip;
            lock (this.sync)
            {
                text = Plain(element.Text);
                value = element.Value ?? string.Empty;
                tooltip = element.Tooltip;
                row.Enabled = !element.Disabled;
                row.BackColor = element.Background.IsEmpty ? SystemColors.Control : Color.FromArgb(255, element.Background);
                if (row is CheckBox check)
                    check.Checked = element.Checked == true;
            }
            switch (row)
            {
                case CheckBox check:
                    check.Text = text;
                    break;
                case TextBox edit:
                    if (!edit.Focused)
                        edit.Text = value;
                    break;
                case Button button:
                    string caption = new[] { text, Plain(value), Plain(tooltip) }.FirstOrDefault(t => !string.IsNullOrWhiteSpace(t));
                    button.Text = caption ?? "...";
                    break;
                default:
                    row.Text = text.Length > 0 ? text : value.Length > 0 ? value : element.Background.IsEmpty ? string.Empty : "      ";
                    break;
            }
        }
    }
}
