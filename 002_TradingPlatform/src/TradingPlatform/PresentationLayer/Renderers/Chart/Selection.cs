namespace TradingPlatform.PresentationLayer.Renderers.Chart
{

    //Контейнер информации о выборе объекта
    public class Selection
    {
        private SelectionState currentState;
        
        internal int HoveredLine; //id линии, над которой сейчас курсор

        private ToolView view;
        
        internal SelectionState CurrentState
        {
            get
            {
                return currentState;
            }

            set
            {
                // Setting the same state again returns early, so the view is notified only on a
                // real change.
                if (currentState == value)
                    return;
                currentState = value;

                // CurrentState can be checked before the view is initialized
                if (view != null)
                    view.OnSelectionStateChanged(currentState);
            }
        }
        
        internal void MarkUnselected()
        {
            CurrentState = SelectionState.None;
        }

        // Конструктор объекта Selection
        internal Selection(ToolView view)
        {
            // -1 marks that the cursor is over no line.
            HoveredLine = -1;
            this.view = view;
        }
    }
}
