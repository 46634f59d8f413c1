/*
 * Contract for a focusable UI widget that handles key down and key up events.
 */
namespace com.alremex.meat.gameutil
{
    public interface UIComponent
    {
        void getFocus();
        void loseFocus();

        bool keyDownEvent(int k);
        bool keyUpEvent(int k);

        bool Active { get; }
    }
}
