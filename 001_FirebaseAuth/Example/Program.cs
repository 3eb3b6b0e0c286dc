using System;
using System.Collections.Generic;
using Android.App;
using Firebase;
using Firebase.Auth;
using Java.Interop;
using Java.Util.Concurrent;

namespace FirebaseAuthExample
{
    /// <summary>
    /// Starts phone-number verification, turns a verification id and SMS code into a credential and
    /// builds action-code settings, then prints the calls that reached the (stand-in) Java runtime.
    /// Usage: dotnet run --project 001_FirebaseAuth/Example -- PHONE [VERIFICATION_ID] [SMS_CODE]
    /// </summary>
    public static class Program
    {
        public static int Main (string[] args)
        {
            if (args.Length < 1) {
                Console.Error.WriteLine ("usage: FirebaseAuth.Example PHONE [VERIFICATION_ID] [SMS_CODE]");
                return 2;
            }
            var calls = Run (args [0], args.Length > 1 ? args [1] : "verification-id", args.Length > 2 ? args [2] : "123456", "https://gateapp.example/verify");
            Console.WriteLine ($"{calls.Count} calls reached the Java runtime:");
            foreach (var call in calls)
                Console.WriteLine ("  " + call);
            return 0;
        }

        /// <summary>Runs the example and returns the Java calls it made.</summary>
        public static IReadOnlyList<JavaCall> Run (string phoneNumber, string verificationId, string smsCode, string url)
        {
            JavaCalls.Clear ();

            var options = PhoneAuthOptions.NewBuilder ()
                .SetPhoneNumber (phoneNumber)
                .SetTimeout (new Java.Lang.Long (60), TimeUnit.Seconds!)
                .SetActivity (new Activity ())
                .SetCallbacks (new VerificationCallbacks ())
                .Build ();
            PhoneAuthProvider.VerifyPhoneNumber (options);

            PhoneAuthProvider.GetCredential (verificationId, smsCode);

            ActionCodeSettings.NewBuilder ()!
                .SetUrl (url)!
                .SetHandleCodeInApp (true)!
                .Build ();

            return JavaCalls.Recorded;
        }

        sealed class VerificationCallbacks : PhoneAuthProvider.OnVerificationStateChangedCallbacks
        {
            public override void OnVerificationCompleted (PhoneAuthCredential credential) =>
                Console.WriteLine ("verification completed");

            public override void OnVerificationFailed (FirebaseException exception) =>
                Console.WriteLine ("verification failed");
        }
    }
}
