/*
 * Single call that shows the keyboard.
 */
using Microsoft.Maui.Controls;

namespace LorviVio.Interfaces;
public interface IKeyboardService
{
    void Show();
}
