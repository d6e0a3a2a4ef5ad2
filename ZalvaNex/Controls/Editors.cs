using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dortatia;

namespace ZalvaNex.Controls
{
    ///<summary>文本编辑框；为空时显示 EmptyTip</summary>
    public class TextEditor : TextBox
    {
        public static readonly DependencyProperty EmptyTipProperty = DependencyProperty.Register("EmptyTip", typeof(string), typeof(TextEditor));

        static TextEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextEditor), new FrameworkPropertyMetadata(typeof(TextEditor)));
        }

        public string EmptyTip
        {
            get { return (string)GetValue(EmptyTipProperty); }
            set { SetValue(EmptyTipProperty, value); }
        }
    }

    ///<summary>数字编辑框，值保持在 MinValue 与 MaxValue 之间</summary>
    public class NumberEditor : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(NumberEditor),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(NumberEditor),
            new PropertyMetadata(0d, OnRangeChanged));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(NumberEditor),
            new PropertyMetadata((double)int.MaxValue, OnRangeChanged));

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public NumberEditor()
        {
            this.Text = "0";
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        static object CoerceValue(DependencyObject d, object value)
        {
            NumberEditor editor = (NumberEditor)d;
            return Math.Max(editor.MinValue, Math.Min(editor.MaxValue, (double)value));
        }

        static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumberEditor editor = (NumberEditor)d;
            double shown;
            if (!double.TryParse(editor.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out shown) || shown != (double)e.NewValue)
            {
                editor.Text = ((double)e.NewValue).ToString(CultureInfo.CurrentCulture);
            }
            if (editor.ValueChanged != null)
            {
                editor.ValueChanged(editor, new ValueChangedEventArgs(e.NewValue, e.OldValue));
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                if (!char.IsDigit(c) && c != '.' && c != '-')
                {
                    e.Handled = true;
                }
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double value;
            if (double.TryParse(this.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) && value >= MinValue && value <= MaxValue)
            {
                this.Value = value;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            double value;
            if (double.TryParse(this.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                this.Value = value;
            }
            this.Text = this.Value.ToString(CultureInfo.CurrentCulture);
        }
    }

    ///<summary>带扩展按钮的文本框，按钮由 Generic.xaml 中的 PART_ExtendButton 提供</summary>
    [TemplatePart(Name = "PART_ExtendButton", Type = typeof(Button))]
    public class ButtonEditor : TextBox
    {
        public static readonly RoutedEvent ExtendButtonClickEvent = EventManager.RegisterRoutedEvent("ExtendButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ButtonEditor));

        static ButtonEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonEditor), new FrameworkPropertyMetadata(typeof(ButtonEditor)));
        }

        public event RoutedEventHandler ExtendButtonClick
        {
            add { AddHandler(ExtendButtonClickEvent, value); }
            remove { RemoveHandler(ExtendButtonClickEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Button button = this.GetTemplateChild("PART_ExtendButton") as Button;
            if (button != null)
            {
                button.Click += (s, e) => this.RaiseEvent(new RoutedEventArgs(ExtendButtonClickEvent, this));
            }
        }
    }
}
