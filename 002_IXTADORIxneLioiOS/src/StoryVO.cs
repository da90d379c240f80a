/*
 * Copies a parsed story's title, text and icon name, then shows them in a table cell as the text
 * label, the detail label and a bundle image looked up by the icon name.
 */
namespace IXTADOR.IxneLio.iOS
{
	public class StoryVO
	{
		public StoryVO(IXTADOR.IxneLio.Shared.Business.ParsedStoryVO parsed)
		{
			Title = parsed.Title;
			Text = parsed.Text;
			Icon = parsed.Icon;
		}

		public string Video{
			private get;
			set;
		}

		public void ShowIn(UIKit.UITableViewCell cell)
		{
			cell.TextLabel.Text = Title;
			cell.DetailTextLabel.Text = Text;
			cell.ImageView.Image = UIKit.UIImage.FromBundle(Icon);
		}

		public string Title{
			private get;
			set;
		}

		public string Text{
			private get;
			set;
		}

		public string Icon{
			private get;
			set;
		}
	}
}
