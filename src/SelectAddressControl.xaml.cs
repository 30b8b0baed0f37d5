/*
 * A draggable dot on a canvas that lets the user pick a position, reported as X and Y percentages
 * of the usable area. The usable area is LayoutRoot's width and height minus 10. SetNewSAC and
 * SetNewSAC2 place the dot from a corner code or from percentages. A press on the dot captures the
 * mouse and stores the grab offset, and moving while active clamps the dot, moves it and raises
 * OnChangeValue. A left release anywhere on the canvas sets the final position and raises the
 * event again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Run
{
    /// <summary>
    /// Carries the picked position as percentages, from 0 to 100 across the usable area.
    /// </summary>
    public class SACEventArgs : EventArgs
    {
        public double XPercent{get;set;} //位置的 X 坐標
        public double YPercent { get; set; } //位置的 Y 坐標. 

        public  SACEventArgs (double x, double y)
        {
            XPercent = x;
            YPercent = y;
        }
    }

    public partial class SelectAddressControl : UserControl
    {
        private bool actived = false;
        private double x_obj; //对象坐标.
        private double y_obj;
        private double x_can; //容器坐标. 
        private double y_can;

        /// <summary>
        /// Offset from the dot's corner to the pointer at the press. It is subtracted during a drag
        /// so the dot keeps its place under the cursor instead of jumping.
        /// </summary>
        private double xp; //偏移量.
        private double yp;
        private UIElement source; //对象.
        /// <summary>
        /// Usable width and height; only the two SetNewSAC methods set them.
        /// </summary>
        private double gx = 0d;
        private double gy = 0d;

        public event EventHandler<SACEventArgs> OnChangeValue;

        public SelectAddressControl()
        {
            InitializeComponent();
        }
        public void SetNewSAC2(int x, int y)
        {
            // For example, Width 210 gives gx 200, so x = 25 puts the dot at 200 * 25 / 100 = 50.
            gx = this.LayoutRoot.Width-10;
            gy = this.LayoutRoot.Height-10;
            double DotLeft = 0;
            double DotTop = 0;
            source = dot;
            DotLeft = gx * x/100;
            DotTop = gy * y/100;
            Canvas.SetLeft(source, DotLeft);
            Canvas.SetTop(source, DotTop);
        }
        public void SetNewSAC(int type)
        {
            gx = this.LayoutRoot.Width-10;
            gy = this.LayoutRoot.Height-10;
            double DotLeft = 0;
            double DotTop = 0;
            source = dot;
            // Codes 0 to 3 are the top-left, top-right, bottom-left and bottom-right spots inset
            // by 10%; any other code leaves the dot at 0,0.
            switch(type)
            {
                case 0:
                    DotLeft = gx * 0.1;
                    DotTop = gy * 0.1;
                break;
                case 1:
                    DotLeft = gx * 0.9;
                    DotTop = gy * 0.1;
                break;
                case 2:
                    DotLeft = gx * 0.1;
                    DotTop = gy * 0.9;
                break;
                case 3:
                    DotLeft = gx * 0.9;
                    DotTop = gy * 0.9;
                break;
            }
            Canvas.SetLeft(source, DotLeft);
            Canvas.SetTop(source, DotTop);
        }
        //image 被拖动时.
        private void Image_MouseMove(object sender, MouseEventArgs e)
        {
            // Does nothing unless a press on the dot started a drag.
            if (actived)
            {
                double x = e.GetPosition(LayoutRoot).X;
                double y = e.GetPosition(LayoutRoot).Y;

                //1. 设置对象的坐标.
                x_obj = x - xp;

                // Positions below 0 clamp to 0, and positions past Width - 10 clamp there. For
                // example, with Width 210, a pointer giving 250 places the dot at 200.
                if (x_obj < 0)
                {
                    x_obj = 0;
                }

                if (x_obj > this.LayoutRoot.Width - 10)
                {
                    x_can = this.LayoutRoot.Width - 10;
                }
                else
                {
                    x_can = x_obj;
                }

                Canvas.SetLeft(source, x_can);

                if (x_obj > this.LayoutRoot.Width)
                {
                    x_obj = this.LayoutRoot.Width;
                }

                //2. 设置对象的坐标.
                y_obj = y - yp;

                if (y_obj < 0)
                {
                    y_obj = 0;
                }

                if (y_obj > this.LayoutRoot.Height - 10)
                {
                    y_can = this.LayoutRoot.Height - 10;
                }
                else
                {
                    y_can = y_obj;
                }


                Canvas.SetTop(source, y_can);

                if (y_obj > this.LayoutRoot.Height)
                {
                    y_obj = this.LayoutRoot.Height;
                }


                //事件.
                if (OnChangeValue != null)
                {
                    // Percent of the usable span: x_can 50 with Width 210 gives 50 / 200 * 100 =
                    // 25.
                    x = ((x_can) / (this.LayoutRoot.Width-10)) * 100;  //换算成 0 - 100 之间的比例值.
                    y = ((y_can) / (this.LayoutRoot.Height-10)) * 100; //换算成 0 - 100 之间的比例值.
                    SACEventArgs arg = new SACEventArgs(x, y);

                    OnChangeValue(this, arg);
                }
            }
        }

        private void dot_MouseDown(object sender, MouseButtonEventArgs e)
        {
            source = sender as UIElement; //对象.

            // Capture keeps MouseMove and MouseUp coming to the dot even when the pointer leaves
            // it.
            Mouse.Capture(source);    //要求 mouse capture（鼠标捕获）.
            actived = true; //标记为 已激活

            //获取现在的坐标
            x_obj = Canvas.GetLeft(source); //对象坐标.
            y_obj = Canvas.GetTop(source);

            x_can = e.GetPosition(LayoutRoot).X; //容器坐标.
            y_can = e.GetPosition(LayoutRoot).Y;

            //用 来计算"偏移量"
            xp = x_can - x_obj;
            yp = y_can - y_obj;
        }

        //鼠标弹起.
        private void dot_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only ends the drag; the final position is set by the canvas preview handler, which
            // runs for any left release on the canvas.
            Mouse.Capture(null); //释放鼠标.
            actived = false;
        }
        //鼠标弹起.
        private void Canvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Always acts on dot with the last press offset, so a left release on empty canvas
            // also moves the dot. With no earlier press the offset is 0, and the dot jumps to the
            // pointer.
            source =dot; //对象.
            double x = e.GetPosition(LayoutRoot).X; //容器坐标.
            double y = e.GetPosition(LayoutRoot).Y;
            //1. 设置对象的坐标.
            x_obj = x - xp;

            if (x_obj < 0)
            {
                x_obj = 0;
            }
            // Both axes clamp between 0 and the size minus 10 here, so the reported percentages
            // stay between 0 and 100.
            if (x_obj > this.LayoutRoot.Width - 10)
            {
                x_obj = this.LayoutRoot.Width - 10;
            }
            Canvas.SetLeft(source, x_obj);

            //2. 设置对象的坐标.
            y_obj = y - yp;

            if (y_obj < 0)
            {
                y_obj = 0;
            }

            if (y_obj > this.LayoutRoot.Height - 10)
            {
                y_obj = this.LayoutRoot.Height - 10;
            }
            Canvas.SetTop(source, y_obj);
            //事件.
            if (OnChangeValue != null)
            {
                x = ((x_obj) / (this.LayoutRoot.Width - 10)) * 100;  //换算成 0 - 100 之间的比例值.
                y = ((y_obj) / (this.LayoutRoot.Height - 10)) * 100; //换算成 0 - 100 之间的比例值.
                SACEventArgs arg = new SACEventArgs(x, y);

                OnChangeValue(this, arg);
            }
        }

    }
    
}
