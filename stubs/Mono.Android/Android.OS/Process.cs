// Plain stand-in for Mono.Android's Android.OS.Process (no Android): the app's process. Killing it is
// recorded; the host decides what ending the app means.
using Java.Interop;

namespace Android.OS
{
    public class Process
    {
        public static int MyPid () => System.Environment.ProcessId;

        public static void KillProcess (int pid)
        {
            JavaCalls.Record ("android/os/Process", "killProcess.(I)V", null, pid);
        }
    }
}
