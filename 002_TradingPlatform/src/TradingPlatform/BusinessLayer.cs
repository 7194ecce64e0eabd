namespace TradingPlatform
{
    public class BusinessLayer
    {
        public enum VolumeAnalysisField
        {
        }
        public class Period
        {
        }
        public enum SeekOriginHistory
        {
        }
        public enum PriceType
        {
        }
        public enum BasePeriod
        {
        }
        public enum HistoryType
        {
        }
        public interface IHistoryItem
        {
        }
        public class HistoricalData
        {
        }
        public interface ISessionsContainer
        {
        }
        public class VolumeAnalysisData
        {
        }
        public class Indicator
        {
        }
        public class Strategy
        {
        }
        public enum VolumeAnalysisCalculationState
        {
        }
        public class HistoryAggregation
        {
        }
        public class VolumeAnalysisItem
        {
        }
        public enum StrategyState
        {
        }
        public class VolumeAnalysisCalculationMode
        {
        }
        public enum VolumeAnalysisRangeMode
        {
        }
        public class HistoryEventArgs
        {
        }
        public interface IVwapHistoryItem
        {
        }
        public class HistoryAggregationTime
        {
        }
        public class HistoryAggregationTick
        {
        }
        public enum IndicatorLineMarkerIconType
        {
        }
        public class StrategyLoggerEvent
        {
        }
        public class CustomSessionsContainer
        {
        }
        public class HistoryAggregationPointsAndFigures
        {
        }
        public class HistoryItemBar
        {
        }
        public class InputParameterAttribute : System.Attribute
        {
        }
        public class LineSeries
        {
        }
        public interface IVolumeAnalysisCalculationTask
        {
        }
        public enum DeltaCalculationType
        {
        }
        public class IndicatorInfo
        {
        }
        public class StrategyInfo
        {
        }
        public class VolumeAnalysisCalculationRequest
        {
        }
        public class VolumeAnalysisTaskEventArgs
        {
        }
        public interface IVolumeAnalysisIndicator
        {
        }
        public interface IVolumeAnalysisItem
        {
        }
        public class IndicatorLineMarker
        {
        }
        public class CustomSessionEventArgs
        {
        }
        public static class HistoryItemBarEx
        {
        }
        public interface IVolumeAnalysisStatistics
        {
        }
        public class ScriptInfo
        {
        }
        public class TimeFrameConfig
        {
        }
        public class VolumeAnalysisItemData
        {
        }
        public enum VwapPriceType
        {
        }
        public enum CumulativeDeltaReset
        {
        }
        public class HistoryAggregationVolume
        {
        }
        public static class HistoryStepsCalculator
        {
        }
        public interface ISession
        {
        }
        public interface IVolumeAnalysisCalculationProgress
        {
        }
        public class PaintChartEventArgs
        {
        }
        public class VolumeAnalysisCalculationParameters
        {
        }
        public enum VwapStdCalculationType
        {
        }
        public class BasePriceType
        {
        }
        public static class DefaultSessionsContainer
        {
        }
        public class HistoryAggregationRangeBars
        {
        }
        public delegate void HistoryEventHandler();
        public class HistoryItem
        {
        }
        public class HistoryRequestParametersProgressInfo
        {
        }
        public enum ImbalancePOCType
        {
        }
        public class IndicatorBarAppearance
        {
        }
        public class IndicatorCloud
        {
        }
        public class StrategyEventArgs
        {
        }
        public class UpdateArgs
        {
        }
        public class VolumeAnalysisDataInfo
        {
        }
        public class VolumeAnalysisDataSourceManager
        {
        }
        public class VolumeAnalysisMaxValueProvider
        {
        }
        public class DayBar
        {
        }
        public static class HistoricalItemCandleSlice
        {
        }
        public class HistoryItemTick
        {
        }
        public interface IVolumeAnalysisRenderer
        {
        }
        public enum IndicatorCalculationType
        {
        }
        public class IndicatorCloudKey
        {
        }
        public enum IndicatorUpdateType
        {
        }
        public class Indicators
        {
        }
        public class LineLevel
        {
        }
        public class LoadHistoryParameter
        {
        }
        public enum MaMode
        {
        }
        public enum ScriptCreationType
        {
        }
        public class ScriptInfoEventArgs
        {
        }
        public static class ScriptKey
        {
        }
        public class ValueAreaResult
        {
        }
        public class VolumeAnalysisDataEventArgs
        {
        }
        public class VolumeAnalysisLevelData
        {
        }
        public enum VolumeHistoryAggregation
        {
        }
        public static class loc
        {
        }
        public class SettingItem
        {
        }
        public class SelectItem
        {
        }
        public class PairColor
        {
        }
        public class SettingsHolder
        {
        }
        public class SettingItemPairColor
        {
        }
        public enum NativeKey
        {
        }
        public enum VisibilityMode
        {
        }
        public class SettingItemColor
        {
        }
        public class SettingItemBoolean
        {
        }
        public enum LineStyle
        {
        }
        public class SettingItemInteger
        {
        }
        public class SettingItemSelectorLocalized
        {
        }
        public class SettingItemSeparatorGroup
        {
        }
        public class SettingItemGroup
        {
        }
        public class SettingItemRelationVisibility
        {
        }
        public class SettingItemDouble
        {
        }
        public interface ICustomizable
        {
        }
        public enum NativeModifierKeys
        {
        }
        public static class Localization
        {
        }
        public class SettingItemLineOptions
        {
        }
        public enum SettingItemType
        {
        }
        public enum NativeAlignment
        {
        }
        public class SettingItemBooleanSwitcher
        {
        }
        public enum DateTimeRangeType
        {
        }
        public class SettingItemRelation
        {
        }
        public class TimeZone
        {
        }
        public class SettingItemFont
        {
        }
        public class SettingItemString
        {
        }
        public enum LoggingLevel
        {
        }
        public enum SettingItemApplyingType
        {
        }
        public class MultiModeBrush
        {
        }
        public class SettingItemRelationEnability
        {
        }
        public interface IFormattedValueProvider
        {
        }
        public class NativeKeyEventArgs
        {
        }
        public class SettingItemVisualGroup
        {
        }
        public class SettingItemSymbol
        {
        }
        public enum MouseButtons
        {
        }
        public class SettingItemExtensions
        {
        }
        public class SettingItemRelationParameters
        {
        }
        public class SettingItemClusterColoringLevel
        {
        }
        public class SettingItemListType
        {
        }
        public static class SettingItemsNames
        {
        }
        public class SettingItemDateTime
        {
        }
        public class SettingItemNumber<T>
        {
        }
        public enum MultipleRelationCondition
        {
        }
        public interface IChartWindow
        {
        }
        public static class LocalizationManager
        {
        }
        public enum SettingItemIconedActionType
        {
        }
        public class NativeWindowCaptionButtonType
        {
        }
        public class SettingItemBooleanLocalized
        {
        }
        public static class EntityLifecycle
        {
        }
        public class SettingItemAction
        {
        }
        public class SettingItemIconedAction
        {
        }
        public class NativeDragEventArgs
        {
        }
        public class PasswordHolder
        {
        }
        public class SettingItemAccount
        {
        }
        public class SettingItemFibonacciLevelOptions
        {
        }
        public class SettingItemHotkeyList
        {
        }
        public class SettingItemPeriod
        {
        }
        public class SettingItemRangeSelector
        {
        }
        public delegate void SettingItemRelationDelegate();
        public class SettingItemSound
        {
        }
        public class SettingItemTimeZone
        {
        }
        public interface IXElementSerialization
        {
        }
        public enum NativeDragDropEffects
        {
        }
        public enum NativeMouseButton
        {
        }
        public static class SelectItemExtensions
        {
        }
        public delegate void SettingItemActionDelegate();
        public class SettingItemRadioLocalized
        {
        }
        public class SettingItemTextArea
        {
        }
        public static class DelegateExtensions
        {
        }
        public static class EnumExtensions
        {
        }
        public interface ICustomizableVisualGroups
        {
        }
        public interface ISettingsGroup
        {
        }
        public class OAuthResult
        {
        }
        public static class Serializer
        {
        }
        public enum SettingItemActionStatus
        {
        }
        public class SettingItemAlert
        {
        }
        public class SettingItemAlignment
        {
        }
        public class SettingItemDoubleWithLink
        {
        }
        public delegate void SettingItemEventHandler();
        public class SettingItemLabel
        {
        }
        public class SettingItemList
        {
        }
        public class SettingItemPassword
        {
        }
        public class SettingItemToStringConverter
        {
        }
        public enum TimeZoneType
        {
        }
        public class ChartObjectSerializer
        {
        }
        public class DeserializationInfo
        {
        }
        public class HideShowRelation
        {
        }
        public interface IUniqueID
        {
        }
        public class MessengerMessage
        {
        }
        public class SettingItemEventArgs
        {
        }
        public class SettingItemSelector
        {
        }
        public class SettingItemSlider
        {
        }
        public class SettingItemTimeFrameConfig
        {
        }
        public enum SettingsGroupCollapseBehaviour
        {
        }
        public static class TimeUtils
        {
        }
        public class Core
        {
        }
        public class Symbol
        {
        }
        public enum Side
        {
        }
        public enum OrderTypeBehavior
        {
        }
        public class Account
        {
        }
        public interface IOrder
        {
        }
        public enum PriceMeasurement
        {
        }
        public class Position
        {
        }
        public class Level2Item
        {
        }
        public enum TradingOperationStatus
        {
        }
        public enum OrderType
        {
        }
        public enum SymbolVolumeType
        {
        }
        public class SlTpHolder
        {
        }
        public enum BusinessObjectState
        {
        }
        public enum OrderTypeUsage
        {
        }
        public enum NettingType
        {
        }
        public class TradingOperationParameters
        {
        }
        public enum AggressorFlag
        {
        }
        public class ModifyOrderRequestParameters
        {
        }
        public static class TradingOperations
        {
        }
        public class PlaceOrderRequestParameters
        {
        }
        public enum ConnectionState
        {
        }
        public class TimeInForce
        {
        }
        public class VariableTick
        {
        }
        public class HistoryRequestParameters
        {
        }
        public class Connection
        {
        }
        public class ExecutionEntity
        {
        }
        public enum TradingOperation
        {
        }
        public class OrderRequestParameters
        {
        }
        public class Last
        {
        }
        public class Order
        {
        }
        public class ValidateResult
        {
        }
        public enum ValidateState
        {
        }
        public class PnlAlertItem
        {
        }
        public enum SymbolType
        {
        }
        public class Trade
        {
        }
        public enum TradingStatus
        {
        }
        public class ClosePositionRequestParameters
        {
        }
        public class PnLRequestParameters
        {
        }
        public class Quote
        {
        }
        public class ConnectionDependency
        {
        }
        public enum ConnectionType
        {
        }
        public class TradingOperationResult
        {
        }
        public class BusinessObject
        {
        }
        public class CancelOrderRequestParameters
        {
        }
        public enum ImplicitOrderBookType
        {
        }
        public class ConnectionInfo
        {
        }
        public class GetDepthOfMarketParameters
        {
        }
        public class GetLevel2ItemsParameters
        {
        }
        public class GetSymbolRequestParameters
        {
        }
        public class PnLItem
        {
        }
        public static class TradingManager
        {
        }
        public enum TradingOperationResultStatus
        {
        }
        public class Asset
        {
        }
        public class ConnectionStateChangedEventArgs
        {
        }
        public class DOMQuote
        {
        }
        public interface IAbleToRollover
        {
        }
        public class Level2Quote
        {
        }
        public enum OrderStatus
        {
        }
        public class SettingItemOrderRequestParameters
        {
        }
        public class ArbitrageSymbol
        {
        }
        public class DepthOfMarketAggregatedCollections
        {
        }
        public enum MDOrderSide
        {
        }
        public class MessageQuote
        {
        }
        public class OrderHistory
        {
        }
        public enum OrderTypeId
        {
        }
        public class PnL
        {
        }
        public class SymbolList
        {
        }
        public delegate void SymbolUpdateHandler();
        public static class AdditionalInfoKeys
        {
        }
        public class CancelAllOpenOrdersRequests
        {
        }
        public enum CloseOrderType
        {
        }
        public enum ConnectionDependencyBehavior
        {
        }
        public class ConnectionStateObserver
        {
        }
        public static class ConnectionsKeys
        {
        }
        public class DxFeedDataModeItem
        {
        }
        public enum FutureContractType
        {
        }
        public interface IConnectionStateDependent
        {
        }
        public interface ICurrentAccount
        {
        }
        public class KeyboardTradingModeItem
        {
        }
        public delegate void LastHandler();
        public class LocalOrder
        {
        }
        public enum OptionType
        {
        }
        public class OrderFifoComparer
        {
        }
        public static class OrderHubEmulation
        {
        }
        public class OrderLifoComparer
        {
        }
        public class RithmicDataModeItem
        {
        }
        public class SimulatedTradingModeItem
        {
        }
        public enum SymbolQuotingType
        {
        }
        public enum TickDirection
        {
        }
        public enum ConnectionStateObserverPriority
        {
        }
        public class DealTicket
        {
        }
        public static class DxFeedSymbolStreamValues
        {
        }
        public class GetFutureContractsRequestParameters
        {
        }
        public class GetOptionSeriesRequestParameters
        {
        }
        public class GetStrikesRequestParameters
        {
        }
        public class HistoricalSymbol
        {
        }
        public interface IAsyncTickListener
        {
        }
        public interface IInstrumentProvider
        {
        }
        public interface ITradingStatusListener
        {
        }
        public static class InstrumentRule
        {
        }
        public class LicenceRuleItem
        {
        }
        public class LocalOrders
        {
            public class LocalOrderEventArgs
            {
            }
        }
        public static class OffsetMeasureUnits
        {
        }
        public enum OptionSerieType
        {
        }
        public class OrderMaxVolumeComparer
        {
        }
        public class PositionFifoComparer
        {
        }
        public class PositionLifoComparer
        {
        }
        public class PositionMaxVolumeComparer
        {
        }
        public enum RequestType
        {
        }
        public static class RithmicConstants
        {
        }
        public enum RolloverOption
        {
        }
        public class TradesHistoryRequestParameters
        {
        }
        public class TradingRequestParameters
        {
        }
        public static class WealthziviConstants
        {
        }
    }
}
