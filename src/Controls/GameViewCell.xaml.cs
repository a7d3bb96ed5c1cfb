/*
 * A list cell that toggles its bound search item's expansion on tap and copies the parent list's
 * ParentContext into its own bindable property when attached.
 */
using System;
using System.Net.Http;
using EVLETIX.Services;
using EVLETIX.ViewModels;
using Xamarin.Forms;

namespace EVLETIX.Controls
{
	public partial class GameViewCell : ContentView
	{
		public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(GameViewCell));
		public object ParentContext
		{
			get => GetValue(ParentContextProperty);
			set => SetValue(ParentContextProperty, value);
		}

		private static readonly HttpClient HttpClient = ServiceEVLETIX.GetHttpClient();

		public GameViewCell()
		{
			InitializeComponent();
		}

		private async void GameViewCell_ItemTapped(object sender, EventArgs e) =>
			await BaseSearchViewModel.ExecuteToggleItemExpandedCommand((Models.SearchItem)BindingContext);

		protected override void OnParentSet()
		{
			base.OnParentSet();

			// A null Parent clears ParentContext, but a parent that isn't a CustomListView makes
			// the cast throw.
			ParentContext = ((CustomListView)Parent)?.ParentContext;
		}
	}
}
