/*
 * Holds the result of an overlap test between two shapes. It stores the overlap depth, one
 * separation axis per object, and the sprites that own them, which CollisionBoundary.CollidesWith
 * fills in. The axis getters assign the overlap to the chosen axis's Length before returning it.
 * The push-back methods add that vector to the sprite's loc, moving one sprite the whole distance
 * or each of the two by half.
 */
#region Imports

using System;

#endregion

namespace com.alremex.meat
{
    public class Collision
    {
        #region Members
        private MEATVector axis_a;
        private MEATVector axis_b;
        internal object object_a;
        internal object object_b;
        internal Sprite sprite_a;
        internal Sprite sprite_b;
        private float overlap;
        #endregion
        public Collision(float overlap, float axis_a_x, float axis_a_y, object a, float axis_b_x, float axis_b_y, object b)
        {
            this.overlap = overlap;
            axis_a = new MEATVector(axis_a_x, axis_a_y);
            axis_b = new MEATVector(axis_b_x, axis_b_y);
            object_a = a;
            object_b = b;
        }
        /// <summary>
        /// Matches by reference, and an object that is on neither side gives null. The returned
        /// vector is the stored one, so its Length stays changed.
        /// </summary>
        public MEATVector GetAxisForObject(Object o)
        {
            if (o == object_a)
            {
                axis_a.Length = overlap;
                return axis_a;
            }
            else if (o == object_b)
            {
                axis_b.Length = overlap;
                return axis_b;
            }

            return null;
        }
        public MEATVector GetAxisForSprite(Sprite s)
        {
            if (s == sprite_a)
            {
                axis_a.Length = overlap;
                return axis_a;
            }
            else if (s == sprite_b)
            {
                axis_b.Length = overlap;
                return axis_b;
            }

            return null;
        }
        public void PushBackSprite(Sprite sprite)
        {
            MEATVector axis = GetAxisForSprite(sprite);
            if (axis == null)
            {
                return;
            }

            sprite.loc[0] += axis.Vector[0];
            sprite.loc[1] += axis.Vector[1];
        }
        /// <summary>
        /// Needs both sprites to be set. With an overlap of 6, each sprite moves 3 along its own
        /// axis.
        /// </summary>
        public void PushBackSprites()
        {
            axis_a.Length = overlap;
            sprite_a.loc[0] += (axis_a.Vector[0] / 2);
            sprite_a.loc[1] += (axis_a.Vector[1] / 2);

            axis_b.Length = overlap;
            sprite_b.loc[0] += (axis_b.Vector[0] / 2);
            sprite_b.loc[1] += (axis_b.Vector[1] / 2);
        }
        public float OverlapDistance
        {
            get
            {
                return overlap;
            }
        }
    }
}
