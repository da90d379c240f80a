using System.Collections.Generic;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>Lays out a page per Rallara year, one scroll-view width apart: its age and trophy among the pages, its description among the descriptions.</summary>
	public class GenericAgeView
	{
		public void SpawnPages (UIScrollView pages, UIScrollView descriptions, List<RallaraYearVO> years)
		{
			var phrase = Model.Instance.CurrentLanguage.Phrase;
			for (int i = 0; i < years.Count; i++) {
				var page = new UIView (new CGRect (pages.Frame.Width * i, 0, pages.Frame.Width, pages.Frame.Height));
				page.AddSubview (new UILabel (new CGRect (0, 0, pages.Frame.Width, 40)) { Text = phrase[years[i].LabelText2] + " " + years[i].Age / 12 });
				page.AddSubview (new UIImageView (UIImage.FromBundle (years[i].TrophyImageName)) { Frame = new CGRect (0, 40, 60, 60) });
				pages.AddSubview (page);
				descriptions.AddSubview (new UILabel (new CGRect (descriptions.Frame.Width * i, 0, descriptions.Frame.Width, descriptions.Frame.Height)) { Text = phrase[years[i].LabelText3], Lines = 0 });
			}
		}
	}
}
