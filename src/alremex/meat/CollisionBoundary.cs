/*
 * Wraps one collision shape and tags it with type: either a polygon (a general convex polygon or a
 * rectangle) or a circle. Instances come only from the static factories or Clone, since the
 * constructor is private, and each of these sets type. Every later method switches on it to pass
 * drawing, placement, scaling, rotation, bounding box and point tests to the matching shape.
 * CollidesWith picks one of four shape-pair tests and then attaches the owning sprites to the
 * resulting Collision.
 */
#region Imports


#endregion

namespace com.alremex.meat
{
    public class CollisionBoundary
    {
        public const int TYPE_CONVEX_POLYGON = 0;
        public const int TYPE_CIRCLE = 1;
        public const int TYPE_RECTANGLE = 2;

        #region Members
        /// <summary>
        /// One of the TYPE_ constants. It decides which of polygon or circle is in use, and the
        /// factories and Clone fill only the matching one.
        /// </summary>
        private int type;
        public MEATPolygon polygon;
        public MEATCircle circle;
        /// <summary>
        /// The last scales passed in. For circles both hold the same value, because every scale
        /// setter writes both when the shape is a circle.
        /// </summary>
        private float scale_x;
        private float scale_y;
        private float rotation;
        /// <summary>
        /// The owning sprite, assigned from outside this class. CollidesWith copies it into the
        /// Collision.
        /// </summary>
        internal Sprite sprite;
        /// <summary>
        /// The last position given to SetLocation. It is only written here.
        /// </summary>
        private float[] loc = new float[2];

        #endregion
        /// <summary>
        /// Starts unscaled and unrotated. type stays 0 until the calling factory or Clone sets it.
        /// </summary>
        private CollisionBoundary()
        {
            scale_x = 1;
            scale_y = 1;
            rotation = 0;
        }
        public static CollisionBoundary FromConvexPolygon(float[][] points)
        {
            CollisionBoundary result = new CollisionBoundary();
            result.polygon = new MEATPolygon(points);
            result.type = TYPE_CONVEX_POLYGON;
            return result;
        }
        /// <summary>
        /// Rectangles are stored as polygons but keep their own type, and Clone preserves it.
        /// </summary>
        public static CollisionBoundary FromRect(MEATRectangle rect)
        {
            CollisionBoundary result = new CollisionBoundary();
            result.polygon = new MEATPolygon(rect);
            result.type = TYPE_RECTANGLE;
            return result;
        }
        public static CollisionBoundary FromRect(float x, float y, float width, float height)
        {
            CollisionBoundary result = new CollisionBoundary();
            result.polygon = new MEATPolygon(x, y, width, height);
            result.type = TYPE_RECTANGLE;
            return result;
        }
        public static CollisionBoundary FromCircle(float radius)
        {
            CollisionBoundary result = new CollisionBoundary();
            result.circle = new MEATCircle(radius);
            result.type = TYPE_CIRCLE;
            return result;
        }
        /// <summary>
        /// Copies the shape through its own Clone, then replays rotation and scale through the
        /// setters so the copy's shape receives them. sprite and loc are not copied.
        /// </summary>
        public CollisionBoundary Clone()
        {
            CollisionBoundary c = new CollisionBoundary();

            switch (type)
            {
                case TYPE_CONVEX_POLYGON:
                case TYPE_RECTANGLE:
                    {
                        c.polygon = polygon.Clone();
                        if (type == TYPE_RECTANGLE)
                        {
                            c.type = TYPE_RECTANGLE;
                        }
                        else
                        {
                            c.type = TYPE_CONVEX_POLYGON;
                        }
                        break;
                    }

                case TYPE_CIRCLE:
                    {
                        c.circle = circle.Clone();
                        c.type = TYPE_CIRCLE;
                        break;
                    }
            }
            // Rotation is set first, then ScaleX and ScaleY. For a circle both scale calls assign
            // the same value to its single scale.
            c.Rotation = rotation;
            c.ScaleX = ScaleX;
            c.ScaleY = ScaleY;

            return c;
        }
        public void Draw(Graphics g, int h, int v)
        {
            switch (type)
            {
                case TYPE_CONVEX_POLYGON:
                case TYPE_RECTANGLE:
                    {
                        polygon.Draw(g, h, v);
                        break;
                    }

                case TYPE_CIRCLE:
                    {
                        circle.Draw(g, h, v);
                        break;
                    }
            }
        }
        /// <summary>
        /// Records the position and moves the active shape to it.
        /// </summary>
        internal void SetLocation(float x, float y)
        {
            loc[0] = x;
            loc[1] = y;

            switch (type)
            {
                case TYPE_CONVEX_POLYGON:
                case TYPE_RECTANGLE:
                    {
                        polygon.SetLocation(x, y);
                        break;
                    }

                case TYPE_CIRCLE:
                    {
                        circle.SetLocation(x, y);
                        break;
                    }
            }
        }
        /// <summary>
        /// Sets a uniform scale: both axes for polygons, the single scale for circles.
        /// </summary>
        public float Scale
        {
            set
            {
                scale_x = value;
                scale_y = value;

                switch (type)
                {
                    case TYPE_CONVEX_POLYGON:
                    case TYPE_RECTANGLE:
                        {
                            polygon.ScaleX = value;
                            polygon.ScaleY = value;
                            break;
                        }

                    case TYPE_CIRCLE:
                        {
                            circle.Scale = value;
                            break;
                        }
                }
            }
        }
        public float ScaleX
        {
            get
            {
                return scale_x;
            }
            // A circle cannot scale one axis alone, so for circles this also sets scale_y. ScaleY
            // mirrors this for scale_x.
            set
            {
                scale_x = value;

                switch (type)
                {
                    case TYPE_CONVEX_POLYGON:
                    case TYPE_RECTANGLE:
                        {
                            polygon.ScaleX = value;
                            break;
                        }

                    case TYPE_CIRCLE:
                        {
                            circle.Scale = value;
                            scale_y = value;
                            break;
                        }
                }
            }
        }
        public float ScaleY
        {
            get
            {
                return scale_y;
            }
            set
            {
                scale_y = value;

                switch (type)
                {
                    case TYPE_CONVEX_POLYGON:
                    case TYPE_RECTANGLE:
                        {
                            polygon.ScaleY = value;
                            break;
                        }

                    case TYPE_CIRCLE:
                        {
                            circle.Scale = value;
                            scale_x = value;
                            break;
                        }
                }
            }
        }
        public float Rotation
        {
            get
            {
                return rotation;
            }
            
            // The rotation is recorded for every type but passed on only to polygons, so rotating
            // a circle changes nothing else.
            set
            {
       		    rotation = value;

                switch (type)
                {
                    case TYPE_CONVEX_POLYGON:
                    case TYPE_RECTANGLE:
                        {
                            polygon.Rotation = value;
                            break;
                        }

                    case TYPE_CIRCLE:
                        {
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Returns the active shape's box. A type outside the three constants gives null.
        /// </summary>
        public MEATRectangle BoundingBox
        {
            get
            {
                switch (type)
                {
                    case TYPE_CONVEX_POLYGON:
                    case TYPE_RECTANGLE:
                        {
                            return polygon.BoundingBox;
                        }
                        

                    case TYPE_CIRCLE:
                        {
                            return circle.BoundingBox;
                        }
                        

                    default:
                        {
                            return null;
                        }
                }
            }
        }
        /// <summary>
        /// Passes the point to the active shape. A type outside the constants reports false.
        /// </summary>
        public bool ContainsPoint(float x, float y)
        {
            switch (type)
            {
                case TYPE_CONVEX_POLYGON:
                case TYPE_RECTANGLE:
                    {
                        return polygon.ContainsPoint(x, y);
                    }
                    

                case TYPE_CIRCLE:
                    {
                        return circle.ContainsPoint(x, y);
                    }
                    

                default:
                    {
                        return false;
                    }
            }
        }
        /// <summary>
        /// Chooses one of four tests from the two types: polygon against polygon or circle, or
        /// circle against polygon or circle. A null result means no overlap.
        /// </summary>
        public Collision CollidesWith(CollisionBoundary c)
        {
            Collision result = null;

            switch (type)
            {
                case TYPE_CONVEX_POLYGON:
                case TYPE_RECTANGLE:
                    {
                        if (c.type == TYPE_RECTANGLE || c.type == TYPE_CONVEX_POLYGON)
                        {
                            result = polygon.CollidesWith(c.polygon);
                        }
                        else
                        {
                            result = polygon.CollidesWith(c.circle);
                        }

                        break;
                    }

                case TYPE_CIRCLE:
                    {
                        if (c.type == TYPE_RECTANGLE || c.type == TYPE_CONVEX_POLYGON)
                        {
                            result = circle.CollidesWith(c.polygon);
                        }
                        else
                        {
                            result = circle.CollidesWith(c.circle);
                        }

                        break;
                    }
            }

            if (result == null)
            {
                return null;
            }

            // Sprites are attached only when this boundary has a sprite. The shape that the
            // shape-level test stored as object_a decides the order. If it is this boundary's
            // shape, this sprite becomes sprite_a and c's sprite becomes sprite_b; otherwise the
            // roles are swapped, so each sprite stays paired with its own axis.
            if (sprite != null)
            {
                if (result.object_a == polygon || result.object_a == circle)
                {
                    result.sprite_a = sprite;
                    result.sprite_b = c.sprite;
                }
                else
                {
                    result.sprite_a = c.sprite;
                    result.sprite_b = sprite;
                }
            }

            return result;
        }
    }
}
