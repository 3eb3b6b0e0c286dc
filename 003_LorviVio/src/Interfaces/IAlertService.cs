/*
 * User prompts. One confirm dialog returns a bool, while the text-input and OTP dialogs return a
 * string. The device picker hands back the chosen operator through a callback instead of a return
 * value.
 */
using LorviVio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorviVio.Interfaces
{
    public interface IAlertService
    {
        Task<bool> DisplayAlert(string title, string content, string okButtonText, string cancelButtonText = "", string materialIconCodePoint = null);
        Task<string> DisplayAlertWithTextInput(string title, string content, string okButtonText, string cancelButtonText = "");
        Task<string> DisplayAlertWithOTPStepper(string title);
        void SelectDevicePopup(List<OperatorModel> devices, Action<OperatorModel> itemSelected);
    }
}
