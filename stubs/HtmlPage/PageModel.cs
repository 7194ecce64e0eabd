// Stand-in for the browser that draws the platform's HTML views, a host renderer that can't be had here.
// This is its page: what the view controllers put on it through IHTMLNativeControl, and what a user's
// edit, check or click sends back to them. There is no HTML, CSS or script engine, and the templates'
// markup is not in the first commit: an inserted template is an element that records its template name.
// Page shows it in a window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace HtmlPage
{
    /// <summary>
    /// How an element is shown: a label of its text, a check box once it has a check state, a text
    /// box where it takes an edit, a button where it handles a click; None where it shows nothing.
    /// </summary>
    public enum ElementKind { None, Label, Check, Edit, Button }

    /// <summary>
    /// An element as the page shows it, in the page's order.
    /// </summary>
    public sealed class PageElement
    {
        public string Id { get; internal set; }
        public string ParentId { get; internal set; }
        public string Template { get; internal set; }
        public string Text { get; internal set; }
        public string Value { get; internal set; }
        public string Tooltip { get; internal set; }
        public bool? Checked { get; internal set; }
        public bool Visible { get; internal set; }
        public bool Disabled { get; internal set; }
        public bool Error { get; internal set; }
        public Color Background { get; internal set; }
        public int Depth { get; internal set; }
        public ElementKind Kind { get; internal set; }
    }

    /// <summary>
    /// The page: per element its text, value, check state, visibility, enabled state, classes and
    /// attributes, and the handlers registered per element and event; GetHtmlValue answers from it.
    /// </summary>
    public sealed class PageModel : IHTMLNativeControl
    {
        /// <summary>
        /// Events that no edit, check or click raises.
        /// </summary>
        private static readonly HashSet<string> PassiveEvents = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "focus", "blur", "keyup", "mousedown", "mouseup", "contextmenu", "oncontextmenu", "onkeypress", "onmousedown", "paste",
            KeyDownEvent, KeyUpEvent, FocusLostEvent,
        };

        /// <summary>
        /// The class a view controller puts on an element that holds a mistake (ViewController's CLASS_ERROR).
        /// </summary>
        private const string ErrorClass = "error";

        private static readonly HashSet<string> EditEvents = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "input", "change", "onchange" };

        private static readonly HashSet<string> ClickEvents = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "click", "onclick" };

        /// <summary>
        /// The page script's reports of a key going down or up on the page (the key's code as
        /// "hotkey") and of the page losing the focus, under the names the hotkey editor listens to.
        /// </summary>
        private const string KeyDownEvent = "hotkeys_clear", KeyUpEvent = "hotkeys_unfocused", FocusLostEvent = "hotkeys_focused";

        private sealed class Element
        {
            public string Id, Template, Text, Value, Tooltip;
            public Element Parent;

            /// <summary>
            /// Of an element made on demand: the template inserted last before it, whose markup holds it.
            /// </summary>
            public Element Holder;
            public bool? Checked;
            public bool Shown = true, Disabled, Inserted;
            public Color Background = Color.Empty;
            public readonly HashSet<string> Classes = new HashSet<string>();
            public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
            public readonly List<KeyValuePair<string, JavaScriptHandler>> Handlers = new List<KeyValuePair<string, JavaScriptHandler>>();
            public readonly List<Element> Children = new List<Element>();
        }

        private readonly object sync = new object();
        private readonly Dictionary<string, Element> elements = new Dictionary<string, Element>();
        private readonly List<Element> roots = new List<Element>();
        private Element lastInserted;

        /// <summary>
        /// Raised after each change of the page.
        /// </summary>
        public event Action Changed;

        /// <summary>
        /// The element asked to take the focus (HtmlAction.CallFocus), until the view takes it.
        /// </summary>
        public string FocusRequest { get; set; }

        /// <summary>
        /// What only the view that shows the page knows: whether it has the focus, whether a text box
        /// of it has, the screen rectangle of an element and the size of its content.
        /// </summary>
        public Func<bool> ViewFocused = () => false, InputFocused = () => false;

        public Func<string, Rectangle> ScreenRectangle = id => Rectangle.Empty;

        public Func<Size> ContentSize = () => Size.Empty;

        /// <summary>
        /// The template the plugin loaded, kept as its path; nothing renders it.
        /// </summary>
        public string TemplatePath { get; private set; }

        public bool FocusedNative => this.ViewFocused();

        public void LoadHTML(string templatePath, string html = null, string pluginFolderName = null) => this.TemplatePath = templatePath;

        /// <summary>
        /// No renderer asks for the page's images and styles.
        /// </summary>
        public void RegisterResource(string path, Stream stream)
        {
        }

        public void Redraw() => this.Changed?.Invoke();

        public void AddEventHandler(string elementId, string eventName, JavaScriptHandler handler, bool stopPropogation = true, bool addPrefix = false)
        {
            lock (this.sync)
                this.GetOrCreate(elementId).Handlers.Add(new KeyValuePair<string, JavaScriptHandler>(eventName, handler));
            this.Changed?.Invoke();
        }

        public void RemoveEventHandler(string elementId, string eventName, JavaScriptHandler handler)
        {
            lock (this.sync)
                if (elementId != null && this.elements.TryGetValue(elementId, out Element element))
                    element.Handlers.RemoveAll(h => h.Key == eventName && Equals(h.Value, handler));
            this.Changed?.Invoke();
        }

        public void InsertTemplate(string templateName, string elementId, string parentNodeId = null, HtmlInsertPosition position = HtmlInsertPosition.BeforeEnd)
        {
            lock (this.sync)
            {
                Element parent = parentNodeId == null ? null : this.GetOrCreate(parentNodeId);
                // A part of a template's markup that the page made on demand, and that no id tells the
                // place of, stands in the template inserted last before it was made.
                if (parent != null && !parent.Inserted && parent.Parent == null && parent.Holder != null && this.elements.TryGetValue(parent.Holder.Id, out Element holder) && holder == parent.Holder)
                    this.Move(parent, holder);
                if (elementId != null && this.elements.TryGetValue(elementId, out Element old))
                    this.Remove(old);
                var element = new Element { Id = elementId ?? templateName + "#" + this.elements.Count, Template = templateName, Inserted = true };
                element.Parent = parent ?? this.PrefixParent(element.Id);
                List<Element> siblings = element.Parent?.Children ?? this.roots;
                siblings.Insert(position == HtmlInsertPosition.AfterBegin ? 0 : siblings.Count, element);
                this.elements[element.Id] = element;
                this.lastInserted = element;
                // Its parts that were made before it (a control's constructor names its parts).
                foreach (Element part in this.roots.Where(r => !r.Inserted && IsPartOf(r.Id, element.Id)).OrderBy(r => r.Id.Length).ToList())
                    this.Move(part, this.PrefixParent(part.Id));
            }
            this.Changed?.Invoke();
        }

        /// <summary>
        /// The script actions (InvokeJs, AssignFunction, Open, Close, InsertBefore, RemoveBefore,
        /// SetSelectAll) change nothing that the page keeps.
        /// </summary>
        public void UpdateHtml(string elementId, HtmlAction htmlAction, string value = null)
        {
            if (elementId == null || htmlAction == HtmlAction.InvokeJs || htmlAction == HtmlAction.AssignFunction)
                return;
            lock (this.sync)
            {
                if (htmlAction == HtmlAction.RemoveElement)
                {
                    if (this.elements.TryGetValue(elementId, out Element removed))
                        this.Remove(removed);
                }
                else
                    this.Apply(this.GetOrCreate(elementId), htmlAction, value);
            }
            this.Changed?.Invoke();
        }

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
                    element.Classes.UnionWith((value ?? string.Empty).Split(' ').Where(n => n.Length > 0));
                    break;
                case HtmlAction.Show:
                case HtmlAction.Hide:
                    element.Shown = action == HtmlAction.Show;
                    break;
                case HtmlAction.SetVisible:
                    element.Shown = !(bool.TryParse(value, out bool visible) ? !visible : value == "hidden" || value == "none");
                    break;
                case HtmlAction.SetHidden:
                    element.Shown = bool.TryParse(value, out bool hidden) && !hidden;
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
                    element.Value = value ?? string.Empty;
                    break;
                case HtmlAction.SetTooltip:
                    element.Tooltip = value;
                    break;
                case HtmlAction.SetBackgroundColor:
                    element.Background = ParseColor(value);
                    break;
                case HtmlAction.CallFocus:
                    this.FocusRequest = element.Id;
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
                    result = additionalParam == "height" ? this.ContentSize().Height : this.ContentSize().Width;
                    break;
                case HtmlGetValueAction.IsElementExists:
                    lock (this.sync)
                        result = elementId != null && this.elements.ContainsKey(elementId);
                    break;
                case HtmlGetValueAction.IsAnyInputFocused:
                    result = this.InputFocused();
                    break;
                case HtmlGetValueAction.GetElementScreenRectangle:
                    result = this.ScreenRectangle(elementId);
                    break;
            }
            return new NativeJavascriptResponse { Success = true, Result = result };
        }

        /// <summary>
        /// The elements in the page's order: each after the one it stands in; within an element
        /// (not the page itself) its texts before its inputs, and both before the parts that hold
        /// further elements, as a template lays out a caption and its control. A control whose value
        /// part (its id and ".Value", where a view controller puts its enabled state) is disabled
        /// shows all its parts disabled, and what they hold.
        /// </summary>
        public List<PageElement> Elements
        {
            get
            {
                var list = new List<PageElement>();
                lock (this.sync)
                {
                    void Walk(IEnumerable<Element> level, int depth, bool visible, bool disabled)
                    {
                        foreach (Element e in depth == 0 ? level : level.OrderBy(c => c.Children.Count > 0 ? 2 : KindOf(c) == ElementKind.Label ? 0 : 1))
                        {
                            bool shown = visible && e.Shown && !e.Classes.Contains(ViewController.CLASS_NONE) && !e.Classes.Contains("hidden");
                            list.Add(new PageElement
                            {
                                Id = e.Id, ParentId = e.Parent?.Id, Template = e.Template, Text = Plain(e.Text), Value = e.Value, Tooltip = e.Tooltip, Checked = e.Checked,
                                Visible = shown, Disabled = disabled || e.Disabled, Error = e.Classes.Contains(ErrorClass), Background = e.Background, Depth = depth, Kind = KindOf(e),
                            });
                            Walk(e.Children, depth + 1, shown, disabled || e.Disabled || (this.elements.TryGetValue(e.Id + ".Value", out Element value) && value.Disabled));
                        }
                    }
                    Walk(this.roots, 0, true, false);
                }
                return list;
            }
        }

        /// <summary>
        /// A user's check of a check box: the element's handlers get the check state.
        /// </summary>
        public void Check(string elementId, bool isChecked) => this.Fire(elementId, e => e.Checked = isChecked, isChecked);

        /// <summary>
        /// A user's edit of a text box: the element's handlers get the text.
        /// </summary>
        public void Edit(string elementId, string text) => this.Fire(elementId, e => e.Value = text, text);

        /// <summary>
        /// A user's click on an element.
        /// </summary>
        public void Click(string elementId) => this.Fire(elementId, e => { }, null);

        /// <summary>
        /// A text box losing the focus: the element's "blur" handlers.
        /// </summary>
        public void Blur(string elementId) => this.Fire(elementId, e => { }, null, HtmlEvent.Blur);

        /// <summary>
        /// A key going down or up on the page, reported as the page's script does.
        /// </summary>
        public void Key(bool down, int keyCode)
        {
            IDictionary<string, object> data = new ExpandoObject();
            data["hotkey"] = keyCode;
            this.FireAll(down ? KeyDownEvent : KeyUpEvent, data);
        }

        public void FocusLost() => this.FireAll(FocusLostEvent, null);

        /// <summary>
        /// The element's handlers of the event named, else of every event that an edit, check or click raises.
        /// </summary>
        private void Fire(string elementId, Action<Element> change, object value, string eventName = null)
        {
            List<JavaScriptHandler> handlers;
            lock (this.sync)
            {
                if (!this.elements.TryGetValue(elementId, out Element element))
                    return;
                change(element);
                handlers = element.Handlers.Where(h => eventName == null ? !PassiveEvents.Contains(h.Key ?? string.Empty) : string.Equals(h.Key, eventName, StringComparison.OrdinalIgnoreCase))
                    .Select(h => h.Value).ToList();
            }
            foreach (JavaScriptHandler handler in handlers)
                Call(handler, elementId, value);
        }

        private void FireAll(string eventName, object args)
        {
            List<KeyValuePair<string, JavaScriptHandler>> handlers;
            lock (this.sync)
                handlers = this.elements.Values.SelectMany(e => e.Handlers.Where(h => h.Key == eventName).Select(h => new KeyValuePair<string, JavaScriptHandler>(e.Id, h.Value))).ToList();
            foreach (var handler in handlers)
                Call(handler.Value, handler.Key, args);
        }

        /// <summary>
        /// A handler's fault is written to the log, as the browser's host reports a script's.
        /// </summary>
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

        private Element GetOrCreate(string id)
        {
            if (this.elements.TryGetValue(id, out Element element))
                return element;
            element = new Element { Id = id, Parent = this.PrefixParent(id), Holder = this.lastInserted };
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
                if ((parent == null || candidate.Id.Length > parent.Id.Length) && IsPartOf(id, candidate.Id))
                    parent = candidate;
            return parent;
        }

        /// <summary>
        /// Whether an id names a part of the element: it begins with the element's id, and not with
        /// more digits of it (template ids are numbered: "x_21" is no part of "x_2").
        /// </summary>
        private static bool IsPartOf(string id, string elementId) =>
            id.Length > elementId.Length && id.StartsWith(elementId, StringComparison.Ordinal) && !char.IsDigit(id[elementId.Length]);

        private void Move(Element element, Element parent)
        {
            (element.Parent?.Children ?? this.roots).Remove(element);
            element.Parent = parent;
            (parent?.Children ?? this.roots).Add(element);
        }

        private void Remove(Element element)
        {
            (element.Parent?.Children ?? this.roots).Remove(element);
            this.elements.Remove(element.Id);
            foreach (Element child in element.Children.ToList())
                this.Remove(child);
        }

        /// <summary>
        /// A check box once the element has a check state; a text box where it takes an edit, or has
        /// a value and only handlers of hidden event names; a button where it handles a click; else a
        /// label of its text.
        /// </summary>
        private static ElementKind KindOf(Element element)
        {
            if (element.Checked.HasValue)
                return ElementKind.Check;
            List<string> active = element.Handlers.Select(h => h.Key ?? string.Empty).Where(n => !PassiveEvents.Contains(n)).ToList();
            if (active.Any(EditEvents.Contains) || (element.Value != null && active.Count > 0 && !active.Any(ClickEvents.Contains)))
                return ElementKind.Edit;
            if (active.Count > 0)
                return ElementKind.Button;
            return string.IsNullOrWhiteSpace(Plain(element.Text ?? element.Value)) && element.Background.IsEmpty ? ElementKind.None : ElementKind.Label;
        }

        private static bool IsOn(string value) => bool.TryParse(value, out bool on) ? on : value == "hidden";

        private static string Plain(string html) => html == null ? string.Empty : WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")).Trim();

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
    }
}
