/*
 * A WPF easing function that adds a seeded, repeatable wobble to linear time. CreateParam builds
 * Count keyframes from Seed: start times in [0,1) and offsets between -1 and 1 that alternate in
 * direction. EaseInCore finds the keyframes around the time and sine-eases between them. It then
 * scales the offset by Power and adds the time. Changing Seed or Count rebuilds the tables, while
 * Power is read on every call.
 */
using System;
using System.Windows.Media.Animation;
using System.Windows;

namespace Quarovan.WPFLib.Common
{
    public class WiggleEase : EasingFunctionBase
    {
        public WiggleEase()
        {
            // The constructor builds the tables with the default Seed 0 and Count 10.
            _sineease.EasingMode = EasingMode.EaseInOut;
            CreateParam();
        }

        protected override double EaseInCore(double normalizedTime)
        {
            // When the time lies past the last keyframe, afterpos stays 1 and afterval stays
            // _value[0], which is 0. The wobble therefore returns to zero and the result at time 1
            // is 1. Count must be at least 1 for the read of _value[0].
            double befval = 0.0f, afterval = _value[0];
            double befpos = 0, afterpos = 1.0f;

            // Times outside 0 to 1 return 0, not the time.
            if ((normalizedTime < 0) || (normalizedTime > 1.0f)) return 0.0f;

            int i; for (i = 0; i < Count; i++)
            {
                // A time exactly on a keyframe becomes the lower bound, giving rate 0 and that
                // keyframe's own value.
                if (_timepos[i] > normalizedTime)
                {
                    afterpos = _timepos[i];
                    afterval = _value[i];
                    break;
                }

                befpos = _timepos[i];
                befval = _value[i];
            }

            double sub = afterval - befval;
            double subtime = normalizedTime - befpos;
            // Never zero, because keyframe times strictly increase and the last one is below 1.
            double divtime = afterpos - befpos;
            double rate = subtime / divtime;

            rate = _sineease.Ease(rate);
            sub *= rate;
            double ret = sub + befval;

            // Example: wobble 0.3, Power 0.5 and time 0.4 give 0.55; with Power 0 the result is
            // plain linear time.
            ret = (ret * Power) + normalizedTime;

            return ret;
        }

        private void CreateParam()
        {
            _value = new double[Count];
            _timepos = new double[Count];
            int[] timeratio = new int[Count];
            double[] values = new double[Count];

            int totalratio = 0;
            System.Random generator = new System.Random(this.Seed);
            int i; for(i = 0; i < Count; i++)
            {
                // Each gap weight is a whole number from 5 to 14. Weights 5, 10, 5 give a total of
                // 20 and start times 0, 0.25 and 0.75.
                timeratio[i] = generator.Next(10) + 5;
                totalratio += timeratio[i];
                values[i] = generator.NextDouble();
            }

            int befratio = 0;
            for (i = 0; i < Count; i++)
            {
                _timepos[i] = (double)befratio / (double)totalratio;
                befratio += timeratio[i];
            }

            // Steps alternate in direction, starting from a random sign. An overshoot past ±1 is
            // clamped, and the excess is added to the next step's size. Example: 0.8 plus 0.5
            // gives 1.3, which is stored as 1 and carries 0.3 into the following downward step.
            int plusval = generator.NextDouble() < 0.5f ? -1 : 1;
            double calcval = 0;
            double additionally = 0;
            _value[0] = 0;
            for (int j = 1; j < Count; j++)
            {
                calcval += plusval * (values[j] + additionally);
                additionally = 0;
                if (plusval < 0)
                {
                    if (calcval < -1)
                    {
                        additionally = -(calcval + 1);
                        calcval = -1;
                    }
                }
                else
                {
                    if (calcval > 1)
                    {
                        additionally = (calcval - 1);
                        calcval = 1;
                    }
                }

                _value[j] = calcval;
                plusval = -plusval;
            }
        }

        /// <summary>
        /// Returns a fresh instance with default parameters; its tables are rebuilt whenever Seed
        /// or Count is set on it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new WiggleEase();
        }

        /// <summary>
        /// Keyframe offsets, one per keyframe; CreateParam replaces this array and _timepos
        /// together.
        /// </summary>
        private double[] _value;

        public int Seed
        {
            get { return (int)GetValue(SeedProperty); }
            set { SetValue(SeedProperty, value); }
        }

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        public double Power
        {
            get { return (double)GetValue(PowerProperty); }
            set { SetValue(PowerProperty, value); }
        }
        private double[] _timepos;
        private SineEase _sineease = new SineEase();

        /// <summary>
        /// Registered for Seed and Count only, so any change to either rebuilds both tables from
        /// scratch.
        /// </summary>
        public static void ParamaterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WiggleEase tmp = d as WiggleEase;
            if (tmp == null) return;

            tmp.CreateParam();
        }
        public static readonly DependencyProperty SeedProperty =
            DependencyProperty.Register("Seed", typeof(int), typeof(WiggleEase),
            new PropertyMetadata(0, ParamaterChanged));
        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register("Count", typeof(int), typeof(WiggleEase),
            new PropertyMetadata(10, ParamaterChanged));
        /// <summary>
        /// No change callback, because EaseInCore reads Power directly on each call.
        /// </summary>
        public static readonly DependencyProperty PowerProperty =
            DependencyProperty.Register("Power", typeof(double), typeof(WiggleEase),
            new PropertyMetadata(1.0));
    }
}
