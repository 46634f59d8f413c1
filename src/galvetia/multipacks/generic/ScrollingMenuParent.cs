/*
 * Callbacks that a scrolling menu uses on its owner to add sprites, handle selection and sort
 * them.
 */
using com.alremex.meat;

namespace com.galvetia.multipacks.generic
{
    public interface ScrollingMenuParent
    {
        void addSprite(Sprite sprite);

        int[] Bounds { get; }

        Sprite setSelection(int id, int x, int y);

        bool select(int id, Sprite selection, int x, int y);

        void buttonInPosition(int id, Sprite selection, int x, int y);

        void zSort();
    }
}
