/*
 * Subtitle-style table cell with no content of its own.
 */
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class AchievementHiddenCell:UITableViewCell
    {
        
        public AchievementHiddenCell (NSString cellId):base(UITableViewCellStyle.Subtitle, cellId)
        {
        }
    }
}
