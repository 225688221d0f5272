/*
 * Keeps a date as separate Year, Month and Day values plus a focused column (0 year, 1 month, 2
 * day). Left and Right move the column, clamped to 0..2; Up and Down step the date by one unit of
 * that column, clamped to MinDate..MaxDate. After every handled key, Raise rewrites the text as
 * yyyy-MM-dd and reports the column and the date. Up events and other keys go to the base.
 */
using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX date picker: year, month and day columns (DateOnly) between MinDate and MaxDate.
    /// Left and Right move between the columns, Up and Down change the focused one; each change
    /// raises SpinControlEvent. The date shows in its "Text" element.
    /// </summary>
    public partial class DatePicker : Component
    {
        public enum Types
        {
            DateOnly,
            TimeOnly,
            DateAndTime,
        }

        readonly TextBox text = new TextBox("C_TextBoxSingleLine_01") { Name = "Text", HorizontalAlign = HorizontalAlignment.Center };
        int column;

        public DatePicker(string preset) : base(preset)
        {
            Focusable = true;
            Add(text);
            RegisterElement("Text", text);
        }

        public event EventHandler<SpinControlEventArgs> SpinControlEvent;

        public Types Type { get; set; } = Types.DateOnly;

        public int Year { get; set; } = DateTime.Now.Year;

        public int Month { get; set; } = DateTime.Now.Month;

        public int Day { get; set; } = DateTime.Now.Day;

        public DateTime MaxDate { get; set; } = DateTime.MaxValue;

        public DateTime MinDate { get; set; } = DateTime.MinValue;

        public override bool OnKey(Key key)
        {
            if (key.State != Key.StateType.Down)
            {
                return base.OnKey(key);
            }
            switch (key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    // Clamped, not wrapped: Left on the year column stays at 0.
                    column = Math.Clamp(column + (key.KeyPressedName == "Right" ? 1 : -1), 0, 2);
                    Raise();
                    return true;
                case "Up":
                case "Down":
                    Step(key.KeyPressedName == "Up" ? 1 : -1);
                    Raise();
                    return true;
            }
            return base.OnKey(key);
        }

        void Step(int by)
        {
            // Day is cut to the month's length before the date is built, so Day 31 in April
            // becomes 30 rather than throwing.
            var date = new DateTime(Year, Month, Math.Min(Day, DateTime.DaysInMonth(Year, Month)));
            // AddMonths and AddYears also cut the day: 31 January plus one month gives 28 or 29
            // February.
            date = column == 0 ? date.AddYears(by) : column == 1 ? date.AddMonths(by) : date.AddDays(by);
            date = date < MinDate ? MinDate : date > MaxDate ? MaxDate : date;
            Year = date.Year;
            Month = date.Month;
            Day = date.Day;
        }

        void Raise()
        {
            text.Text = $"{Year:D4}-{Month:D2}-{Day:D2}";
            // The event's type is FocusChanged for both column moves and value steps. The date is
            // cut to the month's length, as in Step.
            SpinControlEvent?.Invoke(this, new SpinControlEventArgs
            {
                EventType = PopupBase.EventTypes.FocusChanged,
                SpinControlIndex = column,
                CurrentDateTime = new DateTime(Year, Month, Math.Min(Day, DateTime.DaysInMonth(Year, Month))),
            });
        }
    }
}
