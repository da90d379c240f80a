/*
 * A class holding only static lock and mutex fields and an empty constructor.
 */
using System.Threading;

namespace IXTADOR.IxneLio.Shared.UI
{
    public class GameInfoHandler
    {
        private static readonly object lockThis = null;

        private static Mutex mutex;

        public GameInfoHandler()
        {
        }
    }
}
