/*
 * Runs the example program with a phone number, verification id, code and URL, then checks the
 * list of Java calls it returns to confirm that each value reached the matching Firebase Auth
 * builder or provider method. Assert.Single with a predicate fails on zero or on two matching
 * calls, so every checked method must have been called exactly once.
 */
using System.Linq;
using Firebase.Auth;
using FirebaseAuthExample;
using Xunit;

namespace FirebaseAuth.Tests
{
    public class PhoneSignInExampleTests
    {
        [Fact]
        public void ExampleStartsVerificationMakesCredentialAndActionCodeSettingsThroughJava ()
        {
            var calls = Program.Run ("+15551234567", "verification-42", "654321", "https://gateapp.example/verify");

            var setPhoneNumber = Assert.Single (calls, c => c.Type == "com/google/firebase/auth/PhoneAuthOptions$Builder" && c.Name == "setPhoneNumber");
            Assert.Equal ("+15551234567", setPhoneNumber.Arguments [0]);

            // The options handed to verifyPhoneNumber are the ones the builder chain built.
            var build = Assert.Single (calls, c => c.Type == "com/google/firebase/auth/PhoneAuthOptions$Builder" && c.Name == "build");
            var verify = Assert.Single (calls, c => c.Type == "com/google/firebase/auth/PhoneAuthProvider" && c.Name == "verifyPhoneNumber");
            Assert.Equal ("(Lcom/google/firebase/auth/PhoneAuthOptions;)V", verify.Signature);
            var options = Assert.IsType<PhoneAuthOptions> (verify.Arguments [0]);
            Assert.Equal (build.Result, options.Handle);

            var setCallbacks = Assert.Single (calls, c => c.Name == "setCallbacks");
            Assert.IsAssignableFrom<PhoneAuthProvider.OnVerificationStateChangedCallbacks> (setCallbacks.Arguments [0]);

            var getCredential = Assert.Single (calls, c => c.Type == "com/google/firebase/auth/PhoneAuthProvider" && c.Name == "getCredential");
            // The whole argument list is compared, so the verification id must come first, the
            // code second, and nothing may follow them.
            Assert.Equal (new object?[] { "verification-42", "654321" }, getCredential.Arguments.ToArray ());

            var setUrl = Assert.Single (calls, c => c.Type == "com/google/firebase/auth/ActionCodeSettings$Builder" && c.Name == "setUrl");
            Assert.Equal ("https://gateapp.example/verify", setUrl.Arguments [0]);
        }
    }
}
