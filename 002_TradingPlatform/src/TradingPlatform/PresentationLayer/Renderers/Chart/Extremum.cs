/*
 * Plain holder for one found extremum: its bar index, price, time, direction, a distance flag and
 * a Fibonacci coefficient, with support for copying.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    // Контейнер для одного экстремума в списке экстремумов. Экстремумы образуют структуру волн Эллиота.
    public class Extremum
    {
        // Номер бара в кэше графика 
        private int indexBar;
        public int IndexBar 
        { 
            get
            {
                return indexBar;
            }
            set
            {
                indexBar = value;
            } 
        }
        
        double price;
        public double Price 
        { 
            get
            {
                return price;
            }
            set
            {
                price = value;
            } 
        }
        
        /// <summary>
        /// Stored as a double; BarBasedToolView.FindExtremums passes a long time here.
        /// </summary>
        double time;
        public double Time 
        { 
            get
            {
                return time;
            }
            set
            {
                time = value;
            } 
        }

        // тип экстремума
        bool direction;
        /// <summary>
        /// FindExtremums sets this to true for a minimum and false for a maximum.
        /// </summary>
        public bool Direction 
        { 
            get
            {
                return direction;
            }
            set
            {
                direction = value;
            }
        }

        // флаг расстояния до предыдущего экстремума
        bool distanseToPreviousExtremum;
        public bool DistanseToPreviousExtremum 
        { 
            get
            {
                return distanseToPreviousExtremum;
            }
            set
            {
                distanseToPreviousExtremum = value;
            }
        }
        
        // Число Фибоначчи, рассчитанное относительно предыдущего экстремума
        double fibonacciCoef;
        public double FibonacciCoef 
        { 
            get
            {
                return fibonacciCoef;
            }
            set
            {
                fibonacciCoef = value;
            }
        }
        
        // Конструктор объекта Extremum
        public Extremum()
        {
            // The distance flag defaults to true in every constructor; the other fields keep their
            // default values here.
            distanseToPreviousExtremum = true;
        }

        // Конструктор объекта Extremum с параметрами
        public Extremum(int indexBar, double price, double time, bool direction)
        {
            this.IndexBar = indexBar;
            this.Price = price;
            this.Time = time;
            this.Direction = direction;
            // The coefficient starts at 0 when none is given.
            this.fibonacciCoef = 0;
            distanseToPreviousExtremum = true;
        }
        
        // Конструктор Extremum с параметрами
        public Extremum(int indexBar, double price, double time, bool direction, double fibonacciCoef)
        {
            this.IndexBar = indexBar;
            this.Price = price;
            this.Time = time;
            this.Direction = direction;
            this.FibonacciCoef = fibonacciCoef;
            distanseToPreviousExtremum = true;
        }

        /// <summary>
        /// Copies the five values through the constructor, so DistanseToPreviousExtremum is reset
        /// to true rather than copied.
        /// </summary>
        public Extremum CopyExtremum()
        {
            Extremum extremum = new Extremum(this.IndexBar, this.Price, this.Time, 
               this.Direction, this.FibonacciCoef);
            return extremum;
        }
    }
}
