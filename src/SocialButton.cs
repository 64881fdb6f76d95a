/*
 * A Button that carries an icon image and an on/off flag as dependency properties, so that its
 * style or template can bind to them.
 */
namespace QuaneFen
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	public class SocialButton : Button
	{
		public static readonly DependencyProperty SocialIconProperty = DependencyProperty.Register("SocialIcon", typeof(ImageSource), typeof(SocialButton), new PropertyMetadata(null));
		/// <summary>
		/// IsOn defaults to false and has no change callback, so setting it only affects what
		/// bindings or triggers read.
		/// </summary>
		public static readonly DependencyProperty IsOnProperty = DependencyProperty.Register("IsOn", typeof(bool), typeof(SocialButton), new PropertyMetadata(false));
		public SocialButton() {}
		
		public ImageSource SocialIcon
		{
			get { return (ImageSource)this.GetValue(SocialIconProperty); }
			set { this.SetValue(SocialIconProperty, value); }
		}
		
		public bool IsOn
		{
			get { return (bool)this.GetValue(IsOnProperty); }
			set { this.SetValue(IsOnProperty, value); }
		}
	}
}
