/*
 * Presents one expression container as an HTML block, with a header label, an enable checkbox,
 * collapse and expand controls, footer buttons, a daily parameters table and one child list view
 * per expression list in the container. Assigning ExpressionContainer passes the model and the
 * operand helper to the builder, then rebuilds the child list views from the container's lists.
 * Clicks and child list events do not change the model themselves; they raise this controller's
 * events, except adding or removing a list, which goes through the builder first. Child controls
 * follow the base lifecycle: they are initialized, populated, subscribed and disposed together
 * with this block.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using ExpressionContainerBuilder = 걼.ExpressionContainerItem;
using ExpressionListBuilder = 걼.ExpressionListItem;
using ExpressionOperandHelper = Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.ExpressionControllers
{
    /// <summary>
    /// ui for manipulating expression container instance.
    /// </summary>
    public class ExpressionContainerViewController : TemplateViewController
    {
        #region Delegates and events



        /// <summary>
        /// Fires when block has been moved up by click on move up button.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnMoveUp;

        /// <summary>
        /// Fires when block has been moved down by click on move down button.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnMoveDown;

        /// <summary>
        /// Fires when block has been duplicated by click on duplicaate button.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnDuplicate;

        /// <summary>
        /// Fires if block has been removed.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnRemove;

        /// <summary>
        /// Fires if block has been saved as template.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnSave;

        /// <summary>
        /// Fires if block has been imported from template.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnImport;

        /// <summary>
        /// Fires if collapse state changed.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnCollapseStateChanged;

        /// <summary>
        /// Fires if new or imported expression list added.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnExpressionListAdded;

        /// <summary>
        /// Fires if expression list has been removed.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnExpressionListRemoved;

        /// <summary>
        /// Fires if new or imported expression item added.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnExpressionItemAdded;

        /// <summary>
        /// Fires if expression item has been removed.
        /// </summary>
        public event Action<ExpressionContainerViewController> OnExpressionItemRemoved;



        #endregion



        #region Private fields

        /// <summary>
        /// Each identifier constant is appended to ElementId to form the DOM id of one child
        /// element, so every block addresses only its own buttons. HIDDEN_CLASS and
        /// CLOSED_ITEM_CLASS_IDENTIFIER are CSS class names added to and removed from those
        /// elements. The two template names choose the HTML templates used for child lists and for
        /// the daily parameters table.
        /// </summary>
        private const string CLOSED_ITEM_CLASS_IDENTIFIER = "closed";
        private const string DUPLICATE_IDENTIFIER = "duplicate";
        private const string REMOVE_BLOCK_IDENTIFIER = "removeBlock";
        private const string DROP_UP_IDENTIFIER = "dropUp";
        private const string DROP_DOWN_IDENTIFIER = "dropDown";
        private const string SAVE_IDENTIFIER = "save";
        private const string IMPORT_IDENTIFIER = "import";
        private const string HEADER_SEPARATOR_IDENTIFIER = "headerSepar";
        private const string HIDDEN_CLASS = "hidden";
        private const string LIST_TEMPLATE_NAME = "expressionList";
        private const string DAILY_PARAMETERS_TABLE_TEMPLATE_NAME = "dailyParametersTable";

        /// <summary>
        /// The constructor creates each child control once and binds it to an id derived from
        /// ElementId; the fields are readonly, so the same instances live until Dispose.
        /// </summary>
        private readonly ButtonViewController _collapseButton;
        private readonly CheckBoxViewController _enabledCheckBox;
        private readonly ButtonViewController _expandButton;
        private readonly LabelViewController _headerLabel;
        private readonly ButtonViewController _duplicateInstrument;
        private readonly ButtonViewController _removeInstrument;
        private readonly ButtonViewController _moveUp;
        private readonly ButtonViewController _moveDown;
        private readonly ButtonViewController _saveInstrument;
        private readonly ButtonViewController _importInstrument;
        /// <summary>
        /// One view controller per list currently shown. A rebuild adds them in the container's
        /// list order, and lists added by click are appended at the end. This controller owns the
        /// entries: each one is released (handlers detached, then disposed) before it leaves the
        /// collection.
        /// </summary>
        private readonly List<ExpressionListViewController> _expressionLists;
        private readonly CustomExpressionItemTemplateViewController _dailyParametersTable;
        private readonly LabelViewController _separatorLabel;
        /// <summary>
        /// The helper is built from the model factory in the constructor, and the builder receives
        /// a reference to it each time a container is assigned.
        /// </summary>
        private ExpressionOperandHelper _expressionOperandHelper;
        private ExpressionContainerBuilder _expressionContainerBuilder;
        private IExpressionModelFactory _expressionModelFactory;
        private bool _showRemoveConfirmation;
        private string _noDataMessage;
        private bool _isCollapsed;
        private string _fixedHeaderLabel;

        #endregion



        #region Public properties



        /// <summary>
        /// Corresponding expression container.
        /// </summary>
        public IExpressionContainer ExpressionContainer
        {
            get
            {
                // The model lives only in the builder, so this stays null until a container is
                // assigned.
                return this.ExpressionContainerBuilder.ExpressionContainer;
            }
            set
            {
                // The order of these steps matters: the builder must hold the new container and
                // the helper before BuildAddedExpressionLists at the end creates list builders
                // from it.
                this.ExpressionContainerBuilder.ExpressionContainer = value;
                this.ExpressionContainerBuilder.ExpressionOperandHelper = this.ExpressionOperandHelper;

                // Only containers that implement ICustomizable feed the daily parameters table;
                // any other value, null included, leaves the table bound to whatever it had
                // before.
                if (value is ICustomizable customizable)
                {
                    this._dailyParametersTable.Customizable = customizable;
                }

                // A non-empty FixedHeaderLabel takes precedence over the container name; without
                // one, a null container clears the header text.
                if (string.IsNullOrEmpty(this.FixedHeaderLabel))
                    this._headerLabel.Text = value == null ? string.Empty : value.Name;

                // A null container leaves the checkbox at its previous state.
                if (value != null)
                    this._enabledCheckBox.Checked = value.Enabled;

                // Discards every current list view, including lists added by click, and creates
                // one view per list of the newly assigned container.
                this.BuildAddedExpressionLists();
            }
        }

        /// <summary>
        /// List of expression elements avaliable for adding explicitly.
        /// </summary>
        public IList<IExpressionOperand> AvaliableExpressionOperands
        {
            get
            {
                // Operands are stored on the helper, and the builder shares that same helper
                // reference.
                return this.ExpressionOperandHelper.AvailableOperands;
            }
            set
            {
                this.ExpressionOperandHelper.AvailableOperands = value;
            }
        }

        /// <summary>
        /// Auxiliary cash for storing templates of the type <see cref="WrappedExpressionElementTemplateViewController"/>.
        /// </summary>
        internal ExpressionOperandHelper ExpressionOperandHelper
        {
            get
            {
                return this._expressionOperandHelper;
            }
            private set
            {
                this._expressionOperandHelper = value;
            }
        }

        /// <summary>
        /// Builder contructs actual criteria structure.
        /// </summary>
        internal ExpressionContainerBuilder ExpressionContainerBuilder
        {
            get
            {
                return this._expressionContainerBuilder;
            }
            private set
            {
                this._expressionContainerBuilder = value;
            }
        }

        /// <summary>
        /// Provides actual ExpressionModelFactory.
        /// </summary>
        internal IExpressionModelFactory ExpressionModelFactory
        {
            get
            {
                return this._expressionModelFactory;
            }
            private set
            {
                this._expressionModelFactory = value;
            }
        }

        /// <summary>
        /// Defines whether rhe confirmation pooup must appear in response to the group remove action.
        /// </summary>
        public bool ShowRemoveConfirmation
        {
            get
            {
                return this._showRemoveConfirmation;
            }
            set
            {
                // Pushes the new value to every existing list; lists created later copy it in
                // CreateExpressionListViewController.
                this._showRemoveConfirmation = value;
                foreach (ExpressionListViewController list in this._expressionLists)
                {
                    list.ShowRemoveConfirmation = value;
                }
            }
        }

        /// <summary>
        /// Message displayed when there is no items inside expreesion block.
        /// </summary>
        public string NoDataMessage
        {
            get
            {
                return this._noDataMessage;
            }
            set
            {
                this._noDataMessage = value;
                // A non-empty message shows the no-data block and writes the text into its label.
                // A null or empty message only hides the block and leaves the old label text in
                // the DOM.
                if (!string.IsNullOrEmpty(value))
                {    
                    this.BindedObject.UpdateHtml(this.ElementId + DOM_ELEMENTS.NO_DATA, HtmlAction.RemoveClass, HIDDEN_CLASS);
                    this.BindedObject.UpdateHtml(this.ElementId + DOM_ELEMENTS.NO_DATA_LABEL, HtmlAction.SetInnerHtml, value);        
                }
                else
                {
                    this.BindedObject.UpdateHtml(this.ElementId + DOM_ELEMENTS.NO_DATA, HtmlAction.AddClass, HIDDEN_CLASS);
                }
            }
        }

        /// <summary>
        /// Indicates whether the block has been collapsed.
        /// </summary>
        public bool IsCollapsed
        {
            get
            {
                return this._isCollapsed;
            }
            set
            {
                // Adds the closed class to the block's root element when collapsed and removes it
                // when expanded.
                this._isCollapsed = value;

                this.BindedObject.UpdateHtml(this.ElementId, value ? HtmlAction.AddClass : HtmlAction.RemoveClass, CLOSED_ITEM_CLASS_IDENTIFIER);
                // While collapsed, the button bound to the collapse element is hidden, so new
                // lists cannot be added from it.
                this._collapseButton.Visible = !value;

                // Restore collapsed state of a container to avoid it's reset after page updating
                if (ExpressionContainer != null)
                    ExpressionContainer.Collapsed = value;

                // Raised on every assignment, even when the value does not change. This includes
                // the constructor's assignment, which runs before any handler can be attached.
                this.OnCollapseStateChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// Determines whether the collapse button should be visible.
        /// </summary>
        public bool ShowCollapseButton
        {
            get
            {
                return this._expandButton.Visible;
            }
            set
            {
                // This property controls the button bound to the expand element, which
                // OnExpandClicked uses to toggle IsCollapsed.
                this._expandButton.Visible = value;
                // This toggles the hidden class on the button element only.
                this.BindedObject.UpdateHtml(this.ElementId + DOM_ELEMENTS.EXPAND_BUTTON, value ? HtmlAction.RemoveClass : HtmlAction.AddClass, HIDDEN_CLASS);
            }
        }

        /// <summary>
        /// Determines whether the condition could be switched off.
        /// </summary>
        public bool ShowActiveSwitcher
        {
            get
            {
                return this._enabledCheckBox.Visible;
            }
            set
            {
                // Only the controller's visibility changes here; no hidden class is toggled and
                // the footer is not recomputed.
                this._enabledCheckBox.Visible = value;
            }
        }

        /// <summary>
        /// Determines whether the duplicate button should appear inside footer of the conditions group.
        /// </summary>
        public bool ShowDuplicateButton
        {
            get
            {
                return this._duplicateInstrument.Visible;
            }
            set
            {
                // Each Show*Button setter follows the same three steps: set the controller's
                // visibility, toggle the hidden class on the element, then recompute the footer.
                this._duplicateInstrument.Visible = value;
                this.BindedObject.UpdateHtml(this.ElementId + DUPLICATE_IDENTIFIER, value ? HtmlAction.RemoveClass : HtmlAction.AddClass, HIDDEN_CLASS);
                this.UpdateFooter();
            }
        }

        /// <summary>
        /// Determines whether the remove block button should appear inside footer of the conditions group.
        /// </summary>
        public bool ShowRemoveBlockButton
        {
            get
            {
                return this._removeInstrument.Visible;
            }
            set
            {
                this._removeInstrument.Visible = value;
                this.BindedObject.UpdateHtml(this.ElementId + REMOVE_BLOCK_IDENTIFIER, value ? HtmlAction.RemoveClass : HtmlAction.AddClass, HIDDEN_CLASS);
                this.UpdateFooter();
            }
        }

        /// <summary>
        /// Determines whether the move up button should appear.
        /// </summary>
        public bool ShowMoveUpButton
        {
            get
            {
                return this._moveUp.Visible;
            }
            set
            {
                this._moveUp.Visible = value;
                this.BindedObject.UpdateHtml(this.ElementId + DROP_UP_IDENTIFIER, value ? HtmlAction.RemoveClass : HtmlAction.AddClass, HIDDEN_CLASS);
                this.UpdateFooter();
            }
        }

        /// <summary>
        /// Determines whether the move down button should appear.
        /// </summary>
        public bool ShowMoveDownButton
        {
            get
            {
                return this._moveDown.Visible;
            }
            set
            {
                this._moveDown.Visible = value;
                this.BindedObject.UpdateHtml(this.ElementId + DROP_DOWN_IDENTIFIER, value ? HtmlAction.RemoveClass : HtmlAction.AddClass, HIDDEN_CLASS);
                this.UpdateFooter();
            }
        }

        /// <summary>
        /// Determines whether the save button should appear inside footer of the conditions group.
        /// </summary>
        public bool ShowSaveButton
        {
            get
            {
                return this._saveInstrument.Visible;
            }
            set
            {
                this._saveInstrument.Visible = value;
                this.BindedObject.UpdateHtml(this.ElementId + SAVE_IDENTIFIER, value ? HtmlAction.RemoveClass : HtmlAction.AddClass, HIDDEN_CLASS);
                this.UpdateFooter();
            }
        }

        /// <summary>
        /// Determines whether the import button should appear inside footer of the conditions group.
        /// </summary>
        public bool ShowImportButton
        {
            get
            {
                return this._importInstrument.Visible;
            }
            set
            {
                this._importInstrument.Visible = value;
                this.BindedObject.UpdateHtml(this.ElementId + IMPORT_IDENTIFIER, value ? HtmlAction.RemoveClass : HtmlAction.AddClass, HIDDEN_CLASS);
                this.UpdateFooter();
            }
        }

        /// <summary>
        /// Determines whether the move up button is active.
        /// </summary>
        public bool EnableMoveUpButton
        {
            get
            {
                return this._moveUp.Enabled;
            }
            set
            {
                // Each Enable*Button setter changes only the enabled state. UpdateFooter looks
                // only at visibility, so calling it here leaves the footer unchanged.
                this._moveUp.Enabled = value;
                this.UpdateFooter();
            }
        }

        /// <summary>
        /// Determines whether the move down button is active.
        /// </summary>
        public bool EnableMoveDownButton
        {
            get
            {
                return this._moveDown.Enabled;
            }
            set
            {
                this._moveDown.Enabled = value;
                this.UpdateFooter();
            }
        }

        /// <summary>
        /// Determines whether the save button is active.
        /// </summary>
        public bool EnableSaveButton
        {
            get
            {
                return this._saveInstrument.Enabled;
            }
            set
            {
                this._saveInstrument.Enabled = value;
                this.UpdateFooter();
            }
        }

        /// <summary>
        /// Determines whether the import button is active.
        /// </summary>
        public bool EnableImportButton
        {
            get
            {
                return this._importInstrument.Enabled;
            }
            set
            {
                this._importInstrument.Enabled = value;
                this.UpdateFooter();
            }
        }

        /// <summary>
        /// Shows or hides the daily parameters table: the controller's visibility and the element's
        /// hidden class are set together.
        /// </summary>
        public bool ShowContainerParameters
        {
            get
            {
                return this._dailyParametersTable.Visible;
            }

            set
            {
                this._dailyParametersTable.Visible = value;
                this.BindedObject.UpdateHtml(ElementId + DOM_ELEMENTS.DAILY_PARAMETERS_TABLE, value ? HtmlAction.RemoveClass : HtmlAction.AddClass, HIDDEN_CLASS);
            }
        }

        public string FixedHeaderLabel
        {
            get => _fixedHeaderLabel;

            set
            {
                // Setting a non-empty value overrides the header at once. Setting null or empty
                // does not bring back the container name; that only happens the next time
                // ExpressionContainer is assigned.
                _fixedHeaderLabel = value;
                if(!string.IsNullOrEmpty(value))
                    _headerLabel.Text = value;
            }
        }

        #endregion



        #region Ctor

        /// <summary>
        /// Causes an instance of <see cref="ExpressionContainerViewController"/> to be constructed.
        /// </summary>
        /// <param name="bindedObject">Object implements IHtmlBindable containig actual HTML elements.</param>
        /// <param name="expressionModelFactory">Actual expression model factory.</param>
        /// <param name="templateName">HTML template name to initialize criteria item with.</param>
        /// <param name="parentId">Parent's HTML elemnt identifier.</param>
        public ExpressionContainerViewController(IHtmlBindable bindedObject, IExpressionModelFactory expressionModelFactory, string templateName = "conditionBlock", string parentId = null)
            : base(bindedObject, templateName, parentId)
        {
            // Every child control's DOM id is ElementId plus a suffix, so two blocks built from
            // the same template do not share ids.
            this._collapseButton = new ButtonViewController(this.BindedObject, this.ElementId + DOM_ELEMENTS.COLLAPSE_BUTTON);
            this._expandButton = new ButtonViewController(this.BindedObject, this.ElementId + DOM_ELEMENTS.EXPAND_BUTTON);
            this._headerLabel = new LabelViewController(this.BindedObject, this.ElementId + DOM_ELEMENTS.CONDITION_HEADER_LABEL);
            this._enabledCheckBox = new CheckBoxViewController(this.BindedObject, this.ElementId + DOM_ELEMENTS.IS_ACTIVE);
            this._duplicateInstrument = new ButtonViewController(this.BindedObject, this.ElementId + DUPLICATE_IDENTIFIER);
            this._removeInstrument = new ButtonViewController(this.BindedObject, this.ElementId + REMOVE_BLOCK_IDENTIFIER);
            this._moveUp = new ButtonViewController(this.BindedObject, this.ElementId + DROP_UP_IDENTIFIER);
            this._moveDown = new ButtonViewController(this.BindedObject, this.ElementId + DROP_DOWN_IDENTIFIER);
            this._saveInstrument = new ButtonViewController(this.BindedObject, this.ElementId + SAVE_IDENTIFIER);
            this._importInstrument = new ButtonViewController(this.BindedObject, this.ElementId + IMPORT_IDENTIFIER);
            this._dailyParametersTable = new CustomExpressionItemTemplateViewController(this.BindedObject, DAILY_PARAMETERS_TABLE_TEMPLATE_NAME, null, this.ElementId + DOM_ELEMENTS.DAILY_PARAMETERS_TABLE);
            this._separatorLabel = new LabelViewController(this.BindedObject, this.ElementId + HEADER_SEPARATOR_IDENTIFIER);

            // The factory must be stored before the helper is created from it, two lines below.
            this.ExpressionModelFactory = expressionModelFactory;
            // The builder must exist before IsCollapsed is set below, because that setter reads
            // ExpressionContainer through the builder.
            this.ExpressionContainerBuilder = new ExpressionContainerBuilder();
            this.ExpressionOperandHelper = new ExpressionOperandHelper(this.ExpressionModelFactory);
            this._expressionLists = new List<ExpressionListViewController>();

            // Goes through the setter so the closed class and the collapse button's visibility
            // match the expanded state from the start.
            this.IsCollapsed = false;
            // Written to the field directly; no lists exist yet, so there is nothing to pass the
            // value to.
            this._showRemoveConfirmation = false;
        }

        /// <summary>
        /// Causes an instance of <see cref="ExpressionContainerViewController"/> to be constructed.
        /// </summary>
        /// <param name="bindedObject">Object implements IHtmlBindable containig actual HTML elements.</param>
        /// <param name="expressionContainer">Actual criteria entity.</param>
        /// <param name="avaliableExpressionOperands">Operands avaliable for adding explicitly.</param>
        /// <param name="expressionModelFactory">Actual expression model factory.</param>
        /// <param name="templateName">HTML template name to initialize criteria item with.</param>
        /// <param name="parentId">Parent's HTML elemnt identifier.</param>
        public ExpressionContainerViewController(IHtmlBindable bindedObject, IExpressionContainer expressionContainer,
            IList<IExpressionOperand> avaliableExpressionOperands,
            IExpressionModelFactory expressionModelFactory, string templateName = "conditionBlock", string parentId = null)
            : this(bindedObject, expressionModelFactory, templateName, parentId)
        {
            // The operands are placed on the helper before the container is assigned, so they are
            // already there when the container setter passes the helper to the builder and
            // rebuilds the lists.
            this.AvaliableExpressionOperands = avaliableExpressionOperands;
            this.ExpressionContainer = expressionContainer;
        }

        #endregion



        #region Initialization

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The null-conditional calls skip any child that is null; each child is initialized
            // after the base template.
            this._collapseButton?.Initialize();
            this._expandButton?.Initialize();
            this._headerLabel?.Initialize();
            this._enabledCheckBox?.Initialize();
            this._moveUp?.Initialize();
            this._moveDown?.Initialize();
            this._duplicateInstrument?.Initialize();
            this._saveInstrument?.Initialize();
            this._importInstrument?.Initialize();
            this._removeInstrument?.Initialize();
            this._dailyParametersTable?.Initialize();
            this._separatorLabel?.Initialize();
        }

        protected override void OnPopulate()
        {
            // The children are populated after the base. The checkbox is then read back from the
            // model, because the model's Enabled value can change between populates.
            base.OnPopulate();
            this._collapseButton?.Populate();
            this._expandButton?.Populate();
            this._headerLabel?.Populate();
            this._enabledCheckBox?.Populate();
            this._moveUp?.Populate();
            this._moveDown?.Populate();
            this._duplicateInstrument?.Populate();
            this._saveInstrument?.Populate();
            this._importInstrument?.Populate();
            this._removeInstrument?.Populate();
            this._dailyParametersTable?.Populate();
            this._separatorLabel?.Populate();

            // Update UI elements to relect accual state
            if (this.ExpressionContainer != null)
                this._enabledCheckBox.Checked = this.ExpressionContainer.Enabled;

            // Every populate rebuilds the list views from the container, so list views created
            // before this point are released and replaced.
            this.BuildAddedExpressionLists();
        }

        #endregion



        #region Subscribe/Unsubscribe

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            // Connects each control to its handler. Note that the button bound to the collapse
            // element adds a new expression list, while the expand button toggles the collapsed
            // state.
            this._expandButton.Click += this.OnExpandClicked;
            this._enabledCheckBox.ValueChanged += this.OnEnableSwitchClicked;
            this._collapseButton.Click += this.OnAddExpressionListClicked;
            this._duplicateInstrument.Click += this.OnDuplicateClicked;
            this._removeInstrument.Click += this.OnRemoveBlockClicked;
            this._moveUp.Click += this.OnSetIconUpClicked;
            this._moveDown.Click += this.OnSetIconDownClicked;
            this._saveInstrument.Click += this.OnSaveInstrumentClicked;
            this._importInstrument.Click += this.OnImportClicked;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            // Detaches exactly the handlers attached in SubscribeEvents, so repeated subscribe and
            // unsubscribe cycles do not leave duplicate handlers.
            this._expandButton.Click -= this.OnExpandClicked;
            this._enabledCheckBox.ValueChanged -= this.OnEnableSwitchClicked;
            this._collapseButton.Click -= this.OnAddExpressionListClicked;
            this._duplicateInstrument.Click -= this.OnDuplicateClicked;
            this._removeInstrument.Click -= this.OnRemoveBlockClicked;
            this._moveUp.Click -= this.OnSetIconUpClicked;
            this._moveDown.Click -= this.OnSetIconDownClicked;
            this._saveInstrument.Click -= this.OnSaveInstrumentClicked;
            this._importInstrument.Click -= this.OnImportClicked;
        }

        #endregion


        #region localization

            public override void Localize()
            {
                base.Localize();

                // Each control is checked for null, so localizing never fails on a missing child.
                // The collapse button's caption is set in upper case.
                if(_collapseButton != null)
                    _collapseButton.Text = loc._("Hide details").ToUpper();

                if(_separatorLabel != null)
                    _separatorLabel.Text = loc._("Evaluate child OR parent");

                if(_saveInstrument != null)
                    _saveInstrument.Tooltip = loc._("Save item");

                if(_importInstrument != null)
                    _importInstrument.Tooltip = loc._("Import item");
            }

        #endregion



        #region Dispose

        /// <inheritdoc cref="TemplateViewController.Dispose"/>
        public override void Dispose()
        {
            // Child lists are released before the other children are disposed. The block's root
            // element is removed from the DOM only at the end.
            base.Dispose();

            this.ClearAddedExpressionLists();
            
            this._collapseButton?.Dispose();
            this._expandButton?.Dispose();
            this._headerLabel?.Dispose();
            this._enabledCheckBox?.Dispose();
            this._duplicateInstrument?.Dispose();
            this._removeInstrument?.Dispose();
            this._moveDown?.Dispose();
            this._moveUp?.Dispose();
            this._saveInstrument?.Dispose();
            this._importInstrument?.Dispose();
            this._dailyParametersTable?.Dispose();
            this._separatorLabel?.Dispose();
            // Removes the whole block element from the page, so nothing of the block stays visible
            // after disposal.
            this.BindedObject.UpdateHtml(this.ElementId, HtmlAction.RemoveElement, string.Empty);
        }

        #endregion



        #region Private methods


        private void OnExpandClicked(object sender, EventArgs e)
        {
            // Each click flips the state, and the IsCollapsed setter keeps the DOM and the model's
            // Collapsed flag in step.
            this.IsCollapsed = !this.IsCollapsed;
        }

        private void OnAddExpressionListClicked(object sender, EventArgs e)
        {
            // The model list is added through the builder before its view is created. The view
            // always gets true for the remove flag, so lists added by click can be removed.
            ExpressionListBuilder listBuilder = this.ExpressionContainerBuilder.AddList();
            this._expressionLists.Add(this.CreateExpressionListViewController(listBuilder, true));
            this.OnExpressionListAdded?.Invoke(this);
        }

        private void OnEnableSwitchClicked(ViewController viewController)
        {
            // Copies the checkbox into the model; with no container assigned, the click has no
            // effect on any model.
            if (this.ExpressionContainer != null)
                this.ExpressionContainer.Enabled = this._enabledCheckBox.Checked;
        }

        private void OnRemoveBlockClicked(object sender, EventArgs e)
        {
            // This handler and the button handlers below only raise the matching event with this
            // controller; moving, duplicating, saving, importing and removing the block are left
            // to the subscribers.
            this.OnRemove?.Invoke(this);
        }

        private void OnDuplicateClicked(object sender, EventArgs e)
        {
            this.OnDuplicate?.Invoke(this);
        }

        private void OnSetIconDownClicked(object sender, EventArgs e)
        {
            this.OnMoveDown?.Invoke(this);
        }

        private void OnSetIconUpClicked(object sender, EventArgs e)
        {
            this.OnMoveUp?.Invoke(this);
        }

        private void OnSaveInstrumentClicked(object sender, EventArgs e)
        {
            this.OnSave?.Invoke(this);
        }

        private void OnImportClicked(object sender, EventArgs e)
        {
            this.OnImport?.Invoke(this);
        }

        private void ExpressionListOnRemove(ExpressionListViewController expressionListViewController)
        {
            // Handlers are detached and the view disposed first; then the view leaves the
            // collection, and the model list is removed through the builder before listeners are
            // told.
            this.ReleaseExpressionList(expressionListViewController);
            this._expressionLists.Remove(expressionListViewController);
            this.ExpressionContainerBuilder.RemoveList(expressionListViewController.ExpressionListBuilder);
            this.OnExpressionListRemoved?.Invoke(this);
        }

        private void ExpressionListOnItemRemoved(ExpressionListViewController list)
        {
            // Item changes inside a list are passed up as container-level events, so listeners
            // need to subscribe only at this level.
            this.OnExpressionItemRemoved?.Invoke(this);
        }

        private void ExpressionListOnItemAdded(ExpressionListViewController list)
        {
            this.OnExpressionItemAdded?.Invoke(this);
        }

        private ExpressionListViewController CreateExpressionListViewController(ExpressionListBuilder listBulder, bool boundRemoveHandler = false)
        {
            // Every list view is created under the same parent id and inherits the current remove
            // confirmation setting.
            ExpressionListViewController list = new ExpressionListViewController(this.BindedObject, listBulder, LIST_TEMPLATE_NAME, this.ElementId + DOM_ELEMENTS.EXPRESSION_ELEMENT, boundRemoveHandler) { ShowRemoveConfirmation = this.ShowRemoveConfirmation };
            // The handlers are attached before Initialize and Populate, so events raised during
            // those steps already reach this controller.
            list.SubscribeRemove(new Action<ExpressionListViewController>(this.ExpressionListOnRemove));
            list.SubscribeItemAdded(new Action<ExpressionListViewController>(this.ExpressionListOnItemAdded));
            list.SubscribeItemRemoved(new Action<ExpressionListViewController>(this.ExpressionListOnItemRemoved));
            list.Initialize();
            list.Populate();

            return list;
        }

        private void UpdateFooter()
        {
            // The footer stays visible while at least one of duplicate, remove, move up or move
            // down is visible. For example, if all four are hidden, the footer gets the hidden
            // class even when save or import is visible.
            this.BindedObject.UpdateHtml(this.ElementId + DOM_ELEMENTS.BLOCK_FOOTER, this.ShowDuplicateButton || this.ShowRemoveBlockButton || this.ShowMoveUpButton || this.ShowMoveDownButton ? HtmlAction.RemoveClass : HtmlAction.AddClass, HIDDEN_CLASS);
        }

        /// <summary>
        /// Builds expression tree from scratch.
        /// </summary>
        private void BuildAddedExpressionLists()
        {
            // Clearing first keeps a rebuild from showing each list twice.
            this.ClearAddedExpressionLists();

            // Rebuilds one list view per list in the container, and the container comes from the
            // builder. A null container leaves no list views.
            if (this.ExpressionContainerBuilder.ExpressionContainer == null)
                return;

            foreach (IExpressionList expressionList in this.ExpressionContainerBuilder.ExpressionContainer.ExpressionLists)
            {
                // For lists [A, B, C] the index check below gives A false and B and C true, so
                // only the first list is created without the remove handler.
                ExpressionListBuilder listBuilder = this.ExpressionContainerBuilder.CreateListItem(expressionList);

                // determines whether list can't be removed
                bool boundRemoveHandler = this.ExpressionContainerBuilder.ExpressionContainer.ExpressionLists.IndexOf(expressionList) > 0;

                this._expressionLists.Add(this.CreateExpressionListViewController(listBuilder, boundRemoveHandler));
            }
        }

        /// <summary>
        /// Clear expression lists created on this level.
        /// </summary>
        private void ClearAddedExpressionLists()
        {
            // Releases each view before emptying the collection, so no disposed view keeps
            // handlers pointing back to this controller.
            foreach (ExpressionListViewController list in this._expressionLists)
            {
                this.ReleaseExpressionList(list);
            }
            this._expressionLists.Clear();
        }

        private void ReleaseExpressionList(ExpressionListViewController list)
        {
            // A new delegate built from the same instance method and the same target compares
            // equal to the one passed at subscription, so these fresh Action instances identify
            // the original handlers.
            list.UnsubscribeRemove(new Action<ExpressionListViewController>(this.ExpressionListOnRemove));
            list.UnsubscribeItemAdded(new Action<ExpressionListViewController>(this.ExpressionListOnItemAdded));
            list.UnsubscribeItemRemoved(new Action<ExpressionListViewController>(this.ExpressionListOnItemRemoved));
            // The view is disposed only after all three handlers are detached.
            list.Dispose();
        }

        #endregion
    }
}
