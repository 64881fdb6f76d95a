/*
 * Resizes a templated window smoothly to a target size. ApplyResizeAnimation first pins the
 * template's content grid at the window's current size. It then grows the window at once in any
 * dimension that gets larger, and plays a 200 ms storyboard that moves the grid to NewSize. When
 * the storyboard's clock stops being active, the handler sets the window to NewSize, which shrinks
 * it where needed, and hands the grid's size back to layout. OnApplyTemplate must have run first,
 * because every step uses the grid it finds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace QuaneFen
{
    /// <summary>
    /// The style's template must provide a Grid named PART_WindowContent, which OnApplyTemplate
    /// looks up.
    /// </summary>
    [TemplatePart(Name = "PART_WindowContent", Type = typeof(Grid))]
    public class AnimationWindow : GlassWindow
    {
        #region Private members

        private Grid _contentGrid;

        /// <summary>
        /// Kept so the completion handler can unsubscribe from and remove the storyboard that
        /// PlayAnimation began.
        /// </summary>
        private Storyboard _resizeAnimator;

        /// <summary>
        /// Target size for the next ApplyResizeAnimation; it defaults to zero width and zero
        /// height.
        /// </summary>
        public static readonly DependencyProperty NewSizeProperty =
            DependencyProperty.Register("NewSize", typeof(Size), typeof(AnimationWindow), new PropertyMetadata(default(Size)));

        #endregion

        #region Ctor

        static AnimationWindow()
        {
            // Makes WPF look up this window's default style, and so its template, under the
            // AnimationWindow type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AnimationWindow), new FrameworkPropertyMetadata(typeof(AnimationWindow)));
        }

        #endregion

        #region Properties

        public Size NewSize
        {
            get { return (Size)GetValue(NewSizeProperty); }
            set { SetValue(NewSizeProperty, value); }
        }

        #endregion

        #region Methods

        public void ApplyResizeAnimation()
        {
            // Example: a 400 by 300 window with NewSize 600 by 200 becomes 600 wide at once and
            // stays 300 high. Its grid then animates from 400 by 300 to 600 by 200, and the window
            // height drops to 200 only when the animation ends.
            Size currentSize = new Size(this.Width, this.Height);

            // Fixing the grid's size first keeps it at the old size while the window grows around
            // it, so the animation starts from where the content already is.
            _contentGrid.SetValue(WidthProperty, currentSize.Width);
            _contentGrid.SetValue(HeightProperty, currentSize.Height);

            if (NewSize.Width > currentSize.Width)
            {
                this.Width = NewSize.Width;
            }
            if (NewSize.Height > currentSize.Height)
            {
                this.Height = NewSize.Height;
            }

            PlayAnimation(currentSize);
        }

        #endregion

        #region Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _contentGrid = this.GetChildControl<Grid>("PART_WindowContent");
        }

        #endregion

        #region Private methods

        private void PlayAnimation(Size currentSize)
        {
            _resizeAnimator = PrepareStoryboard(currentSize);
            _resizeAnimator.CurrentStateInvalidated += new EventHandler(ResizeAnimator_CurrentStateInvalidated);
            // Beginning with isControllable set to true is what lets the handler later call Remove
            // on the grid.
            _resizeAnimator.Begin(_contentGrid, true);
        }

        private Storyboard PrepareStoryboard(Size size)
        {
            Storyboard storyboard = new Storyboard();
            // HoldEnd keeps the grid at NewSize between the end of the animation and the handler's
            // cleanup.
            storyboard.FillBehavior = FillBehavior.HoldEnd;

            DoubleAnimation widthAnimation = new DoubleAnimation(
                    size.Width,
                    NewSize.Width,
                    new Duration(TimeSpan.FromMilliseconds(200)));
            // The "(0)" path resolves to the width property passed in, and it applies to the grid
            // that Begin targets.
            Storyboard.SetTargetProperty(widthAnimation, new PropertyPath("(0)", WidthProperty));

            DoubleAnimation heightAnimation = new DoubleAnimation(
                    size.Height,
                    NewSize.Height,
                    new Duration(TimeSpan.FromMilliseconds(200)));
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath("(0)", HeightProperty));


            storyboard.Children.Add(widthAnimation);
            storyboard.Children.Add(heightAnimation);

            return storyboard;
        }

        private void ResizeAnimator_CurrentStateInvalidated(object sender, EventArgs e)
        {
            // The clock leaves Active when the storyboard fills or stops; only then is the window
            // set to its final size.
            Clock clock = sender as Clock;
            if (clock.CurrentState != ClockState.Active)
            {
                this.Width = NewSize.Width;
                this.Height = NewSize.Height;
                // Clearing the local values and then removing the storyboard lets the grid stretch
                // with the window again.
                _contentGrid.ClearValue(WidthProperty);
                _contentGrid.ClearValue(HeightProperty);
                // A new delegate for this method and instance equals the one added in
                // PlayAnimation, so this unsubscribes it and the next resize starts with one
                // handler.
                _resizeAnimator.CurrentStateInvalidated -= new EventHandler(ResizeAnimator_CurrentStateInvalidated);
                _resizeAnimator.Remove(_contentGrid);
            }
        }

        #endregion
    }
}
