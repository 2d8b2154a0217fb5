using System.Windows;

using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Xceed.Utils.Wpf.UIHelper
{
  // Cannot make it public as it would generate duplicate type name in assembly
  // when several editions are used in same application
  internal class AnimatedSizeDecorator : Decorator
	{
    public static DependencyProperty AnimationDurationProperty = DependencyProperty.Register( "AnimationDuration",
                                                                                          typeof( Duration ),
                                                                                          typeof( AnimatedSizeDecorator ),
                                                                                          new PropertyMetadata( new Duration( System.TimeSpan.FromMilliseconds( 200 ) ) ) );

    public static DependencyProperty AccelerationRatioProperty = DependencyProperty.Register( "AccelerationRatio",
                                                                                          typeof( double ),
                                                                                          typeof( AnimatedSizeDecorator ),
                                                                                          new PropertyMetadata( 0.1 ) );

    public static DependencyProperty DecelerationRatioProperty = DependencyProperty.Register( "DecelerationRatio",
                                                                                          typeof( double ),
                                                                                          typeof( AnimatedSizeDecorator ),
                                                                                          new PropertyMetadata( 0.3 ) );

    /// <summary>
    /// Starts at infinity until the first measure; an animation before then would begin at an
    /// infinite height.
    /// </summary>
    private Size m_childMeasuredSize = new Size( double.PositiveInfinity, double.PositiveInfinity );

    public AnimatedSizeDecorator()
      : base()
    { }

    public Duration AnimationDuration
    {
      get { return ( Duration )GetValue( AnimationDurationProperty ); }
      set { SetValue( AnimationDurationProperty, value ); }
    }

    public double AccelerationRatio
    {
      get { return ( double )GetValue( AccelerationRatioProperty ); }
      set { SetValue( AccelerationRatioProperty, value ); }
    }

    public double DecelerationRatio
    {
      get { return ( double )GetValue( DecelerationRatioProperty ); }
      set { SetValue( DecelerationRatioProperty, value ); }
    }

    protected override void OnChildDesiredSizeChanged( UIElement child )
    {
      DoubleAnimation animation = null;

      Duration duration = this.AnimationDuration;
      double accelerationRatio = this.AccelerationRatio;
      double decelerationRatio = this.DecelerationRatio;


      // Make sure that we don't animate if the child collapsed.
      // This will avoid some bad looking animation when the
      // Decorator content is a table that shows a hierarchy level.
      // In that case, the height is always collapsed, but not always the
      // the width. We should animate only if the width is NOT collapsed
      if( this.Child.Visibility == System.Windows.Visibility.Collapsed )
      {
        // A collapsed child makes the animation start from zero height, whatever size was last
        // measured.
        m_childMeasuredSize.Height = 0;
      }

      // An animation is created only when the height changes; width changes alone are never
      // animated.
      if( m_childMeasuredSize.Height != child.DesiredSize.Height )
      {
        // should animate
        animation = new DoubleAnimation( m_childMeasuredSize.Height,
                                    child.DesiredSize.Height,
                                    duration,
                                    FillBehavior.Stop );

        animation.AccelerationRatio = accelerationRatio;
        animation.DecelerationRatio = decelerationRatio;
      }

      if( animation != null )
      {
        // The animated property is the decorator's own Height, not the child's.
        this.BeginAnimation( FrameworkElement.HeightProperty, animation );
      }

      // The base call still runs after the animation starts, so the usual layout invalidation
      // happens.
      base.OnChildDesiredSizeChanged( child );
    }

    protected override Size MeasureOverride( Size constraint )
    {
      // Keeps the last measured size so the next child size change can animate from it.
      m_childMeasuredSize = base.MeasureOverride( constraint );

      return m_childMeasuredSize;
    }
	}
}
