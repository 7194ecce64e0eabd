/*
 * Extends a checkbox so that its state drives a set of dependent controllers. Each dictionary
 * entry pairs a dependent ViewController with a delegate that copies some of this checkbox's state
 * onto it. ApplyDependencies runs every delegate after Checked is set, after initialization, and
 * whenever this controller becomes enabled or visible. Enabled and Visible are also pushed
 * directly onto each dependent. Unless FIX_BEHAIVOUR is set, initializing and populating this
 * controller also initializes and populates the dependents, and Dispose disposes them all.
 */
using System;
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public sealed class CheckBoxDependencyViewController : CheckBoxViewController
    {
        /// <summary>
        /// When true, OnInitialize and OnPopulate skip the dependents; the dependency delegates
        /// still run.
        /// </summary>
        private bool fixBehaviour;
        private IDictionary<ViewController, ViewControllerDependencyDelegate> delegateByController;

        public override bool Checked
        {
            get => base.Checked;
            set
            {
                // base.Checked stops on an unchanged value, but dependencies are reapplied on
                // every set, even when the value is unchanged.
                base.Checked = value;
                this.ApplyDependencies();
            }
        }

        public bool FIX_BEHAIVOUR
        {
            get => fixBehaviour;
            set => fixBehaviour = value;
        }

        public CheckBoxDependencyViewController(
          IHtmlBindable bindedObject,
          string elementId,
          IDictionary<ViewController, ViewControllerDependencyDelegate> delegateByController)
          : base(bindedObject, elementId)
        {
            // Null is rejected with ArgumentNullException; the caller's dictionary is kept by
            // reference, so later changes made through it are seen here.
            this.delegateByController = delegateByController != null ? delegateByController : throw new ArgumentNullException(j.ll.걬걔());
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (!FIX_BEHAIVOUR)
            {
                foreach (ViewController key in delegateByController.Keys)
                    key.Initialize();
            }
            // Runs after the dependents are initialized, so the delegates act on initialized
            // controllers.
            ApplyDependencies();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            if (FIX_BEHAIVOUR)
                return;
            foreach (ViewController key in delegateByController.Keys)
                key.Populate();
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();
            if (delegateByController == null)
                return;
            // Every dependent takes this controller's Enabled value first. When enabled,
            // ApplyDependencies then runs, so with EnabilityDependencyDelegate an unchecked box
            // sets a dependent to true and then back to false.
            foreach (ViewController key in delegateByController.Keys)
                key.Enabled = Enabled;
            if (!Enabled)
                return;
            ApplyDependencies();
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            if (delegateByController == null)
                return;
            foreach (ViewController key in delegateByController.Keys)
                key.Visible = Visible;
            if (!Visible)
                return;
            ApplyDependencies();
        }

        public override void Dispose()
        {
            // The dependents are disposed along with this controller, before the base is disposed.
            foreach (ViewController key in delegateByController.Keys)
                key.Dispose();
            delegateByController.Clear();
            base.Dispose();
        }

        private void ApplyDependencies()
        {
            if (delegateByController == null)
                return;
            // Each delegate receives this controller as parent and the key as dependent, in the
            // dictionary's enumeration order.
            foreach (KeyValuePair<ViewController, ViewControllerDependencyDelegate> keyValuePair in delegateByController)
                keyValuePair.Value(this, keyValuePair.Key);
        }

        public static void EnabilityDependencyDelegate(
          ViewController parentController,
          ViewController dependentController)
        {
            // Does nothing unless the parent is a CheckBoxViewController; otherwise the dependent
            // is enabled exactly when the box is checked.
            if (!(parentController is CheckBoxViewController))
                return;
            dependentController.Enabled = ((CheckBoxViewController)parentController).Checked;
        }

        public static void VisibilityDependencyDelegate(
          ViewController parentController,
          ViewController dependentController)
        {
            // Same check as the enability delegate, but the dependent is visible exactly when the
            // box is checked.
            if (!(parentController is CheckBoxViewController))
                return;
            dependentController.Visible = ((CheckBoxViewController)parentController).Checked;
        }
    }
}
