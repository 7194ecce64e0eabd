// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.DataBinding
{
    /// <summary>
    /// A view bound to a context object: setting BindingContext drops the old bindings and calls
    /// BindContext, where a subclass binds its parts to the context's properties.
    /// </summary>
    public class BindableView : BindableEntity, IDisposable
    {
        private readonly List<Binding> bindings = new List<Binding>();
        private IBindableEntity bindingContext;

        public IBindableEntity BindingContext
        {
            get => this.bindingContext;
            set
            {
                this.ClearBindings();
                this.bindingContext = value;
                if (value != null)
                    this.BindContext();
            }
        }

        protected virtual void BindContext()
        {
        }

        /// <summary>
        /// Binds target's property targetProperty to the context's property sourceProperty (the
        /// same name when none is given), both ways.
        /// </summary>
        protected Binding Bind(IBindableEntity target, string targetProperty, string sourceProperty = null)
        {
            var binding = new Binding(this.bindingContext, sourceProperty ?? targetProperty, target, targetProperty);
            this.bindings.Add(binding);
            return binding;
        }

        public virtual void Dispose()
        {
            this.ClearBindings();
            this.bindingContext = null;
        }

        private void ClearBindings()
        {
            foreach (var binding in this.bindings)
                binding.Dispose();
            this.bindings.Clear();
        }
    }
}
