/*
 * Wraps a value that listeners can watch. The Value setter and Update both pass it through Limit,
 * but only Update, and the Change methods built on it, raise OnValueChange with the old and new
 * value. The subclasses clamp to a [min, max] range, and Math.Clamp throws ArgumentException when
 * min exceeds max.
 */
using System;

namespace SchoolMaster.Base
{
    /// <summary>
    /// 可观察的值: 直接设置 Value 不发通知, Update/Change 发出 OnValueChange(旧值, 新值)
    /// </summary>
    public class ValueData<T>
    {
        protected T value;

        public event NotifyEvent<T, T> OnValueChange;

        public T Value
        {
            get { return value; }
            set { this.value = Limit(value); }
        }

        public ValueData(T value)
        {
            // The value is stored raw here because a subclass's bounds are not set yet when this
            // runs. Each subclass reapplies Limit after setting them.
            this.value = value;
        }

        /// <summary>
        /// 更新数值
        /// </summary>
        public void Update(T now)
        {
            T old = value;
            value = Limit(now);
            // The event fires even when clamping leaves the value unchanged, e.g. an IntData at
            // 100 with max 100 reports (100, 100) on Change(5).
            if (OnValueChange != null)
                OnValueChange(old, value);
        }

        protected virtual T Limit(T v)
        {
            return v;
        }
    }

    /// <summary>
    /// 限定范围的整数
    /// </summary>
    public class IntData : ValueData<int>
    {
        private int min;
        private int max;

        public IntData(int value, int min, int max) : base(value)
        {
            this.min = min;
            this.max = max;
            this.value = Limit(value);
        }

        /// <summary>
        /// 增加数值
        /// </summary>
        public void Change(int delta)
        {
            // Widening to long keeps the sum from wrapping, e.g. a value of int.MaxValue - 1 plus
            // 5 clamps to max instead of turning negative.
            Update((int)Math.Clamp((long)value + delta, min, max));
        }

        protected override int Limit(int v)
        {
            return Math.Clamp(v, min, max);
        }
    }

    /// <summary>
    /// 限定范围的长整数
    /// </summary>
    public class LongData : ValueData<long>
    {
        private long min;
        private long max;

        public LongData(long value, long min, long max) : base(value)
        {
            this.min = min;
            this.max = max;
            this.value = Limit(value);
        }

        /// <summary>
        /// 增加数值
        /// </summary>
        public void Change(long delta)
        {
            Update(Sum(delta));
        }

        /// <summary>
        /// 增加 delta 后是否仍在范围内
        /// </summary>
        public bool Check(long delta)
        {
            // decimal holds the sum of any two longs exactly. With value 50 and min 0, Check(-60)
            // sees -10 and returns false without changing anything.
            decimal v = (decimal)value + delta;
            return v >= min && v <= max;
        }

        protected override long Limit(long v)
        {
            return Math.Clamp(v, min, max);
        }

        private long Sum(long delta)
        {
            decimal v = Math.Clamp((decimal)value + delta, min, max);
            return (long)v;
        }
    }

    /// <summary>
    /// 限定范围的浮点数
    /// </summary>
    public class FloatData : ValueData<float>
    {
        private float min;
        private float max;

        /// <summary>
        /// 整数部分
        /// </summary>
        public int Intv { get { return (int)value; } }

        public FloatData(float value, float min, float max) : base(value)
        {
            this.min = min;
            this.max = max;
            this.value = Limit(value);
        }

        /// <summary>
        /// 增加数值
        /// </summary>
        public void Change(float delta)
        {
            Update(value + delta);
        }

        protected override float Limit(float v)
        {
            return Math.Clamp(v, min, max);
        }
    }
}
