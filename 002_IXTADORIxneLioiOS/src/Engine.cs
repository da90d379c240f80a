using System.Runtime.InteropServices;
using Foundation;
using ObjCRuntime;
using Chess;
using System.Collections.Generic;

namespace IXTADOR.IxneLio.iOS
{
    public static class Engine
    {
        public delegate void LogFn(string message);

        public delegate bool CommandIsWaitingDelegate();

        public delegate void DoMoveDelegate(int move, int score, int key);

        public delegate string GetCommandDelegate();

        public delegate void AddHintMoveDelegate(int move, int score, int depth, int key);

        [DllImport("__Internal", EntryPoint = "set_debug_log_function")]
        public static extern void SetLogFunction(LogFn l);

        [DllImport("__Internal", EntryPoint = "init")]
        public static extern void Init();

        [DllImport("__Internal", EntryPoint = "xamarin_init")]
        public static extern void XamarinInit(
            CommandIsWaitingDelegate f1,
            GetCommandDelegate f2, 
            DoMoveDelegate f3,
            AddHintMoveDelegate f4);

        [DllImport("__Internal", EntryPoint = "xamarin_thread_wakeup")]
        public static extern void Wakeup();

        public static BoardVC BoardViewController { get; set; }

        [MonoPInvokeCallback(typeof(LogFn))]
        static void Log(string message)
        {

        }

        static Queue<string> commandQueue = new Queue<string>();

        public static void SendCommand(string command)
        {

        }

        static Dictionary<int, HintMove> HintMoves = new Dictionary<int, HintMove>();

        [MonoPInvokeCallback(typeof(DoMoveDelegate))]
        public static void DoMove(int move, int score, int key)
        {

        }

        public static void ClearHintMoves()
        {
            HintMoves.Clear();
        }

        [MonoPInvokeCallback(typeof(AddHintMoveDelegate))]
        public static void AddHintMove(int move, int score, int depth, int key)
        {

        }

        public static void CommitCommands()
        {

        }

       
    }
}
