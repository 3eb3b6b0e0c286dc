/*
 * Internal channel choices: None is 0, then two channels at 1 and 2, each with a Description
 * string.
 */
using System.ComponentModel;

namespace LorviVio.Enums;

enum OtpPlatformEnum
{
    [Description("NoneDescription")]
    None,

    [Description("GeneralWhatsApp")]
    WhatsApp,
        
    [Description("GeneralSMS")]
    Sms
}
