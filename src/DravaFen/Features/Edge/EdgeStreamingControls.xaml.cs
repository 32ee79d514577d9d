/*
 * Code-behind for a WPF user control exposing four bool dependency properties that a containing
 * view can bind or set to choose which streaming options the control shows; beyond loading its
 * XAML it has no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Edge
{
	/// <summary>
	/// Interaction logic for EdgeStreamingControls.xaml
	/// </summary>
	public partial class EdgeStreamingControls : UserControl
	{
		#region Public Fields

		/// <summary>
		/// ShowAudio, ShowServer and ShowTransmissionType default to true and ShowNetworkFactor to
		/// false, so the network factor option is the only one off unless set.
		/// </summary>
		public static readonly DependencyProperty ShowAudioProperty =
			DependencyProperty.Register(nameof(ShowAudio), typeof(bool), typeof(EdgeStreamingControls),
				new PropertyMetadata(true));

		public static readonly DependencyProperty ShowNetworkFactorProperty =
			DependencyProperty.Register(nameof(ShowNetworkFactor), typeof(bool), typeof(EdgeStreamingControls),
				new PropertyMetadata(false));

		public static readonly DependencyProperty ShowServerProperty =
			DependencyProperty.Register(nameof(ShowServer), typeof(bool), typeof(EdgeStreamingControls),
				new PropertyMetadata(true));

		public static readonly DependencyProperty ShowTransmissionTypeProperty =
			DependencyProperty.Register(nameof(ShowTransmissionType), typeof(bool), typeof(EdgeStreamingControls),
				new PropertyMetadata(true));

		#endregion Public Fields

		#region Public Properties

		/// <summary>
		/// These CLR wrappers only forward to GetValue and SetValue; bindings and styles write the
		/// dependency property directly, so logic placed here would be skipped.
		/// </summary>
		public bool ShowAudio
		{
			get => (bool)GetValue(ShowAudioProperty);
			set => SetValue(ShowAudioProperty, value);
		}

		public bool ShowNetworkFactor
		{
			get => (bool)GetValue(ShowNetworkFactorProperty);
			set => SetValue(ShowNetworkFactorProperty, value);
		}

		public bool ShowServer
		{
			get => (bool)GetValue(ShowServerProperty);
			set => SetValue(ShowServerProperty, value);
		}

		public bool ShowTransmissionType
		{
			get => (bool)GetValue(ShowTransmissionTypeProperty);
			set => SetValue(ShowTransmissionTypeProperty, value);
		}

		#endregion Public Properties

		#region Public Constructors

		public EdgeStreamingControls()
		{
			InitializeComponent();
		}

		#endregion Public Constructors
	}
}
