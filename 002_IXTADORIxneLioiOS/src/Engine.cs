/*
 * Bridges a native engine linked into the app. Start hands it managed callbacks once. After that,
 * commands flow through a locked queue, and results come back through callbacks that pass them to
 * the board view controller on the main thread. Callers queue commands with SendCommand and call
 * CommitCommands to wake the engine; the engine pulls commands with GetCommand and calls
 * CommandIsWaiting after each one. The running flag and the queue share one lock, so Busy reads a
 * consistent state. Hint moves are collected per key, and the whole set is pushed to the board
 * each time one arrives.
 */
using System;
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
        public static extern void SetLogFunction(LogFn log);

        [DllImport("__Internal", EntryPoint = "init")]
        public static extern void Init();

        [DllImport("__Internal", EntryPoint = "xamarin_init")]
        public static extern void XamarinInit(
            CommandIsWaitingDelegate commandIsWaiting,
            GetCommandDelegate getCommand, 
            DoMoveDelegate doMove,
            AddHintMoveDelegate addHintMove);

        [DllImport("__Internal", EntryPoint = "xamarin_thread_wakeup")]
        public static extern void Wakeup();

        public static BoardVC BoardViewController { get; set; }

        // The native side keeps these pointers, so the delegates must live as long as the app.
        static LogFn log;
        static CommandIsWaitingDelegate commandIsWaiting;
        static GetCommandDelegate getCommand;
        static DoMoveDelegate doMove;
        static AddHintMoveDelegate addHintMove;

        public static bool Started { get; private set; }

        /// <summary>
        /// Set when GetCommand hands out a command and cleared when the engine next calls
        /// CommandIsWaiting. Always read and written under the queue lock.
        /// </summary>
        static bool running;

        /// <summary>True while a command is queued or the engine is still working on the last one it took.</summary>
        public static bool Busy
        {
            get
            {
                lock (commandQueue)
                    return running || commandQueue.Count > 0;
            }
        }

        public static int LastScore { get; private set; }

        /// <summary>
        /// Does nothing once Started is true. The delegates are stored in static fields before
        /// being passed. Then logging is set up, the engine is initialised and the callbacks are
        /// registered, in that order.
        /// </summary>
        public static void Start()
        {
            if (Started)
                return;
            log = Log;
            commandIsWaiting = CommandIsWaiting;
            getCommand = GetCommand;
            doMove = DoMove;
            addHintMove = AddHintMove;
            SetLogFunction(log);
            Init();
            XamarinInit(commandIsWaiting, getCommand, doMove, addHintMove);
            Started = true;
        }

        [MonoPInvokeCallback(typeof(LogFn))]
        static void Log(string message)
        {
            Console.Error.WriteLine(message);
        }

        /// <summary>
        /// Also used by the native callbacks, so every access locks on the queue object itself.
        /// </summary>
        static Queue<string> commandQueue = new Queue<string>();

        /// <summary>
        /// Only queues the command. The engine does not see it until CommitCommands wakes it.
        /// </summary>
        public static void SendCommand(string command)
        {
            lock (commandQueue)
                commandQueue.Enqueue(command);
        }

        // The engine asks this after each command it has run, so its last command is done.
        [MonoPInvokeCallback(typeof(CommandIsWaitingDelegate))]
        static bool CommandIsWaiting()
        {
            lock (commandQueue)
            {
                // Clearing running here means Busy turns false only once the queue is also empty.
                running = false;
                return commandQueue.Count > 0;
            }
        }

        [MonoPInvokeCallback(typeof(GetCommandDelegate))]
        static string GetCommand()
        {
            lock (commandQueue)
            {
                // Returns null when the queue is empty. Otherwise it marks the engine running and
                // removes the command under the same lock, so Busy never sees a moment with
                // neither a queued command nor the running flag set.
                if (commandQueue.Count == 0)
                    return null;
                running = true;
                return commandQueue.Dequeue();
            }
        }

        /// <summary>
        /// Keyed by move, so a later report for the same move replaces the earlier one.
        /// </summary>
        static Dictionary<int, HintMove> HintMoves = new Dictionary<int, HintMove>();
        static int hintKey;

        [MonoPInvokeCallback(typeof(DoMoveDelegate))]
        public static void DoMove(int move, int score, int key)
        {
            // LastScore is set on the calling thread. The board update is queued to the main
            // thread, and nothing is queued if no board is set.
            LastScore = score;
            var board = BoardViewController;
            board?.BeginInvokeOnMainThread(() => board.EngineMove(move, score, key));
        }

        public static void ClearHintMoves()
        {
            HintMoves.Clear();
        }

        [MonoPInvokeCallback(typeof(AddHintMoveDelegate))]
        public static void AddHintMove(int move, int score, int depth, int key)
        {
            // A new key starts a new set of hints. For example, hints for key 5 pile up until the
            // first report with key 6 clears them.
            if (key != hintKey)
            {
                ClearHintMoves();
                hintKey = key;
            }
            HintMoves[move] = new HintMove(move, score, depth, key);
            // A copy of the values is handed on, so the main-thread code does not see later
            // changes to the dictionary.
            var hints = new List<HintMove>(HintMoves.Values);
            var board = BoardViewController;
            board?.BeginInvokeOnMainThread(() => {
                HintHandler.Update(key, hints);
                board.HintInfo = hints;
            });
        }

        /// <summary>
        /// Call this after one or more SendCommand calls. It only wakes the native thread.
        /// </summary>
        public static void CommitCommands()
        {
            Wakeup();
        }

       
    }
}
