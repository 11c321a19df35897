namespace PTTracker.Models
{
	/// <summary>
	/// Content and styling for one onboarding page. It has no Table or PrimaryKey attributes, so
	/// unlike OnboardingShow it is not stored and only feeds the display. Colour, link and image
	/// values are plain strings passed through as given. LinkShow decides whether the link is
	/// offered, and HTMLLinkCommand stays null unless whoever builds the item assigns it.
	/// </summary>
	public class OnboardingItem
	{
		/// <summary>
		/// The image to display
		/// </summary>
		public string DisplayImage { get; set; }
		/// <summary>
		/// Height of image
		/// </summary>
		public double DisplayHeightImage { get; set; }
		/// <summary>
		/// With of image
		/// </summary>
		public double DisplayWidthImage { get; set; }

		/// <summary>
		/// The title of this page
		/// </summary>
		public string Title { get; set; }
		/// <summary>
		/// Title text color
		/// </summary>
		public string TitleTextColor { get; set; }
		/// <summary>
		/// Title text background
		/// </summary>
		public string TitleTextBackground { get; set; }
		/// <summary>
		/// Title opacity
		/// </summary>
		public double TitleOpacity { get; set; }

		/// <summary>
		/// The subtitle of this page
		/// </summary>
		public string Subtitle { get; set; }
		/// <summary>
		/// Subtitle text color
		/// </summary>
		public string SubtitleTextColor { get; set; }
		/// <summary>
		/// Subtitle text background
		/// </summary>
		public string SubtitleTextBackground { get; set; }
		/// <summary>
		/// Subtitle opacity
		/// </summary>
		public double SubtitleOpacity { get; set; }

		/// <summary>
		/// The text of this page
		/// </summary>
		public string Text { get; set; }
		/// <summary>
		/// Text text color
		/// </summary>
		public string TextColor { get; set; }
		/// <summary>
		/// Text text background
		/// </summary>
		public string TextBackground { get; set; }
		/// <summary>
		/// Text opacity
		/// </summary>
		public double TextOpacity { get; set; }

		/// <summary>
		/// Wether to show the link
		/// </summary>
		public bool LinkShow { get; set; }
		/// <summary>
		/// The possible title of the Link
		/// </summary>
		public string LinkTitle { get; set; }
		/// <summary>
		/// The uri for iOS of the link to open
		/// </summary>
		public string IOSLinkUri { get; set; }
		/// <summary>
		/// The uri for Android of the link to open
		/// </summary>
		public string AndroidLinkUri { get; set; }

		/// <summary>
		/// Opens the static html
		/// </summary>
		public System.Windows.Input.ICommand HTMLLinkCommand { get; set; }
	}
}
