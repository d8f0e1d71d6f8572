/*
 * Gives a navigation stack white bar text on an orange bar, whether it starts empty or from a root
 * page.
 */
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Bases
{
	public class MasterDetailNavigationPage : NavigationPage
	{
		public MasterDetailNavigationPage()
		{
			Init();
		}

		public MasterDetailNavigationPage(Page root) : base(root)
		{
			Init();
		}

		/// <summary>
		/// Both constructors call this, so either one gets the same bar colors.
		/// </summary>
		private void Init()
		{
			BarTextColor = Xamarin.Forms.Color.FromHex("#ffffff");
			BarBackgroundColor = Xamarin.Forms.Color.FromHex("#f47120");
		}
	}
}
