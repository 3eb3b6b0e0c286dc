// Generated-style file: the `_JniMarshal_*` delegate types that a binding project's generator emits
// for the native callbacks of its classes (P = JNIEnv*/this, L = object reference, Z = boolean,
// I = int, J = long; the letter after '_' is the return type, V = void).
using System;

delegate long _JniMarshal_PP_J (IntPtr jnienv, IntPtr klass);
delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);
delegate bool _JniMarshal_PP_Z (IntPtr jnienv, IntPtr klass);
delegate IntPtr _JniMarshal_PPL_L (IntPtr jnienv, IntPtr klass, IntPtr p0);
delegate void _JniMarshal_PPL_V (IntPtr jnienv, IntPtr klass, IntPtr p0);
delegate void _JniMarshal_PPLI_V (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1);
delegate void _JniMarshal_PPLJLLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, long p1, IntPtr p2, IntPtr p3, IntPtr p4);
delegate void _JniMarshal_PPLJLLLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, long p1, IntPtr p2, IntPtr p3, IntPtr p4, IntPtr p5);
delegate IntPtr _JniMarshal_PPLL_L (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
delegate void _JniMarshal_PPLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
delegate IntPtr _JniMarshal_PPLZL_L (IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1, IntPtr p2);
delegate IntPtr _JniMarshal_PPZ_L (IntPtr jnienv, IntPtr klass, bool p0);
