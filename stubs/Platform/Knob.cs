// Stand-in for the maker's knob control (namespace RaltaLia.Windows.Forms): a dial between
// MinValue and MaxValue that the user turns by drag, wheel or arrow keys.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
    public enum DragType
    {
        Vertical = 0,
        Circular,
    }

    public class KnobButtonEventArgs : EventArgs
    {
        private float value;

        public KnobButtonEventArgs(float value)
        {
            this.value = value;
        }

        public float Value
        {
            get { return this.value; }
        }
    }

    public delegate void KnobButtonChanged(KnobButtonEventArgs e);

    /// <summary>
    /// A dial from MinAngle to MaxAngle for MinValue to MaxValue. Drag, wheel or arrow keys move
    /// Value by FineStep and raise ValueChanged, as does setting Value; SetValueNoEvent does not.
    /// </summary>
    public class LVKnobBtn : Control
    {
        private const int PIXELS_PER_STEP = 4;
        private float minValue;
        private float maxValue = 100f;
        private float value;
        private int dragY;
        private bool dragging;

        public event KnobButtonChanged ValueChanged;

        public LVKnobBtn()
        {
            this.SetStyle(ControlStyles.Selectable | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            this.FineStep = 1f;
            this.MinAngle = 30f;
            this.MaxAngle = 330f;
            this.Radius = 50f;
            this.MinText = "";
            this.MaxText = "";
        }

        public DragType DragType { get; set; }

        public float FineStep { get; set; }

        public bool Invert { get; set; }

        public float MinAngle { get; set; }

        public float MaxAngle { get; set; }

        public float Radius { get; set; }

        public bool ShowArrows { get; set; }

        public Font TextFont { get; set; }

        public float ThickMarkDegre { get; set; }

        public bool ThickMarkVisible { get; set; }

        public string MinText { get; set; }

        public string MaxText { get; set; }

        /// <summary>
        /// The bounds keep the value within them, without an event.
        /// </summary>
        public float MinValue
        {
            get { return this.minValue; }
            set { this.minValue = value; this.SetValueNoEvent(this.value); }
        }

        public float MaxValue
        {
            get { return this.maxValue; }
            set { this.maxValue = value; this.SetValueNoEvent(this.value); }
        }

        public float Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.SetValueNoEvent(value);
                if (this.ValueChanged != null)
                {
                    this.ValueChanged(new KnobButtonEventArgs(this.value));
                }
            }
        }

        public void SetValueNoEvent(float newValue)
        {
            this.value = Math.Max(this.minValue, Math.Min(this.maxValue, newValue));
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.Focus();
            this.dragging = e.Button == MouseButtons.Left;
            this.dragY = e.Y;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int steps = (this.dragY - e.Y) / PIXELS_PER_STEP;
            if (this.dragging && steps != 0)
            {
                this.dragY -= steps * PIXELS_PER_STEP;
                this.Turn(steps);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.dragging = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            this.Turn(e.Delta / 120);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Right)
            {
                this.Turn(1);
            }
            else if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Left)
            {
                this.Turn(-1);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            Font font = this.TextFont != null ? this.TextFont : this.Font;
            float size = Math.Min(this.Width - 20, this.Height - 50);
            RectangleF dial = new RectangleF((this.Width - size) / 2, 18, size, size);
            float span = this.maxValue - this.minValue;
            float fraction = span == 0 ? 0 : (this.value - this.minValue) / span;
            // Angles run clockwise from the bottom of the dial.
            double angle = (this.MinAngle + fraction * (this.MaxAngle - this.MinAngle) + 90) * Math.PI / 180;
            PointF centre = new PointF(dial.X + size / 2, dial.Y + size / 2);
            g.FillEllipse(Brushes.DimGray, dial);
            g.DrawEllipse(Pens.Black, dial);
            using (Pen pointer = new Pen(Color.White, 3))
            {
                g.DrawLine(pointer, centre, new PointF(centre.X + (float)Math.Cos(angle) * size / 2.3f, centre.Y + (float)Math.Sin(angle) * size / 2.3f));
            }
            g.DrawString(this.MinText, font, Brushes.Black, 0, dial.Bottom);
            SizeF maxSize = g.MeasureString(this.MaxText, font);
            g.DrawString(this.MaxText, font, Brushes.Black, this.Width - maxSize.Width, dial.Bottom);
            string text = this.value.ToString("0.##");
            SizeF textSize = g.MeasureString(text, font);
            g.DrawString(text, font, Brushes.Black, (this.Width - textSize.Width) / 2, 0);
        }

        private void Turn(int steps)
        {
            float previous = this.value;
            this.SetValueNoEvent((float)Math.Round(this.value + steps * this.FineStep, 4));
            if (this.value != previous && this.ValueChanged != null)
            {
                this.ValueChanged(new KnobButtonEventArgs(this.value));
            }
        }
    }
}
