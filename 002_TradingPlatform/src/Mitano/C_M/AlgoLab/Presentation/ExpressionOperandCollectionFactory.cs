/*
 * Turns the operands and comparison conditions of an expression model into filtered lists for the
 * editor, and maps each condition to its display text and back. GetOperands filters
 * AvailableOperands by data type, operand type and side. GetOperandConditions asks the model
 * factory for its conditions and drops those that make no sense for the chosen data type.
 * GetOperandsConditions then turns that result into display strings through the static template
 * table, and GetOperandCondition turns a display string back into a condition. AvailableOperands
 * must be assigned before GetOperands is called.
 */
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;

namespace Mitano.C_M.AlgoLab.Presentation
{
    internal class ExpressionOperandCollectionFactory
    {
        /// <summary>
        /// The display text for each condition, used in both directions: condition to text and text
        /// to condition.
        /// </summary>
        private static readonly Dictionary<ExpressionOperandCondition, string> expressionTemplate = new Dictionary<ExpressionOperandCondition, string>
        {
            [ExpressionOperandCondition.Greater] = ">",
            [ExpressionOperandCondition.GreaterOrEqual] = ">=",
            [ExpressionOperandCondition.Less] = "<",
            [ExpressionOperandCondition.LessOrEqual] = "<=",
            [ExpressionOperandCondition.Equal] = "=",
            [ExpressionOperandCondition.NotEqual] = "<>",
            [ExpressionOperandCondition.Contains] = "Contains",
            [ExpressionOperandCondition.NotContains] = "!Contains",
            [ExpressionOperandCondition.Cross] = "Crosses",
            [ExpressionOperandCondition.CrossAbove] = "Crosses Above",
            [ExpressionOperandCondition.CrossBelow] = "Crosses Below"
        };

        public IExpressionModelFactory ExpressionFactory { get; private set; }

        public IList<IExpressionOperand> AvailableOperands { get; set; }

        public ExpressionOperandCollectionFactory(IExpressionModelFactory expressionFactory) => this.ExpressionFactory = expressionFactory;

        /// <summary>
        /// ToList runs when the method is called, so the filter works on a copy of the list as it
        /// stood then, even though the Where itself is deferred.
        /// </summary>
        internal IEnumerable<IExpressionOperand> GetOperands(ExpressionOperandDataType? dataType = default, ExpressionOperandType? type = default, bool right = false) => this.AvailableOperands.ToList().Where(item =>
        {
            // A null filter value means "any", so only filters that were actually given narrow the
            // result.
            if (dataType != default)
            {
                if (!dataType.Value.Equals(item.DataType))
                    return false;
            }

            if (type != default)
            {
                if (!type.Value.Equals(item.OperandType))
                    return false;
            }

            // For the right side, only operands marked Left are excluded. For the left side, only
            // operands marked Right are excluded. Operands with any other side value pass in both
            // cases.
            if (right)
            {
                if (item.OperandSide == ExpressionOperandSide.Left)
                    return false;
            }
            else
            {
                if (item.OperandSide == ExpressionOperandSide.Right)
                    return false;
            }

            return true;
        }).Select(i => i);

        /// <summary>
        /// A condition with no entry in the template table becomes a null string in this list.
        /// </summary>
        internal IEnumerable<string> GetOperandsConditions(ExpressionOperandDataType? dataType = default) => this.GetOperandConditions(dataType).Select(s => GetOperandConditionName(s)).ToList();

        public static string GetOperandConditionName(ExpressionOperandCondition ExpressionOperandCondition)
        {
            // When the condition is missing, TryGetValue leaves value null, and that null is
            // returned.
            ExpressionOperandCollectionFactory.expressionTemplate.TryGetValue(ExpressionOperandCondition, out string value);
            return value;
        }

        /// <summary>
        /// With no data type, or a type not listed below, every condition from the model factory is
        /// kept.
        /// </summary>
        internal IEnumerable<ExpressionOperandCondition> GetOperandConditions(ExpressionOperandDataType? dataType = default) => this.ExpressionFactory.GetAvailableOperandConditions().Where(o =>
        {
            if (dataType != default)
            {
                switch (dataType.Value)
                {
                    // Strings keep only the equality and Contains conditions. For example, Greater
                    // and CrossAbove are removed, while Equal and NotContains stay.
                    case ExpressionOperandDataType.String:
                        if (o == ExpressionOperandCondition.Greater || o == ExpressionOperandCondition.GreaterOrEqual || o == ExpressionOperandCondition.Less)
                            return false;
                        if (o == ExpressionOperandCondition.LessOrEqual || o == ExpressionOperandCondition.Cross || o == ExpressionOperandCondition.CrossAbove)
                            return false;
                        if (o == ExpressionOperandCondition.CrossBelow)
                            return false;
                        break;
                    case ExpressionOperandDataType.Number:
                        if (o == ExpressionOperandCondition.Contains || o == ExpressionOperandCondition.NotContains)
                            return false;
                        break;
                    // Dates keep the ordering and equality comparisons but lose both Contains
                    // conditions and all three Cross conditions.
                    case ExpressionOperandDataType.DateTime:
                        if (o == ExpressionOperandCondition.Contains || o == ExpressionOperandCondition.NotContains)
                            return false;
                        if (o == ExpressionOperandCondition.Cross || o == ExpressionOperandCondition.CrossAbove || o == ExpressionOperandCondition.CrossBelow)
                            return false;
                        break;
                }
            }
            return true;
        }).ToList();

        internal static ExpressionOperandCondition GetOperandCondition(string name)
        {
            // An unknown or null name matches nothing. FirstOrDefault then returns a default pair,
            // so the result is the enum's zero value and not an error.
            KeyValuePair<ExpressionOperandCondition, string> kvp = ExpressionOperandCollectionFactory.expressionTemplate.FirstOrDefault(o => o.Value.Equals(name));
            return kvp.Key;
        }
    }
}
