#region Imports


#endregion

namespace com.alremex.meat
{
    /// <summary>
    /// Collision shape attached to a sprite. Polygon and rectangle types use the polygon field, and
    /// the circle type uses the circle field; only the field for the current type is non-null.
    /// </summary>
    public class CollisionBoundary
    {
        #region Constants: public const TYPE_CONVEX_POLYGON = 0;
        public const int TYPE_CONVEX_POLYGON = 0;
        #endregion
        #region Constants: public const TYPE_CIRCLE = 1;
        public const int TYPE_CIRCLE = 1;
        #endregion
        #region Constants: public const TYPE_RECTANGLE = 2;
        public const int TYPE_RECTANGLE = 2;
        #endregion

        #region Members
        #region Members: private int type;
        private int type;
        #endregion
        #region Members: public MEATPolygon polygon;
        public MEATPolygon polygon;
        #endregion
        #region Members: public MEATCircle circle;
        public MEATCircle circle;
        #endregion
        #region Members: private float scale_x;
        private float scale_x;
        #endregion
        #region Members: private float scale_y;
        private float scale_y;
        #endregion
        #region Members: private float rotation;
        private float rotation;
        #endregion
        #region Members: internal Sprite sprite;
        internal Sprite sprite;
        #endregion
        #region Members: private float[] loc = new float[2];
        private float[] loc = new float[2];
        #endregion

        #endregion
        #region SPLIT: private CollisionBoundary()
        /// <summary>
        /// Private so that instances are only built through the From factories, which always set
        /// type and its matching shape.
        /// </summary>
        private CollisionBoundary()
        {
            scale_x = 1;
            scale_y = 1;
            rotation = 0;
        }
        #endregion
        #region SPLIT: public static CollisionBoundary FromConvexPolygon(float[][] points)
        public static CollisionBoundary FromConvexPolygon(float[][] points)
        {
            CollisionBoundary result = new CollisionBoundary();
            result.polygon = new MEATPolygon(points);
            result.type = TYPE_CONVEX_POLYGON;
            return result;
        }
        #endregion
        #region SPLIT: public static CollisionBoundary FromRect(MEATRectangle rect)
        public static CollisionBoundary FromRect(MEATRectangle rect)
        {
            CollisionBoundary result = new CollisionBoundary();
            result.polygon = new MEATPolygon(rect);
            result.type = TYPE_RECTANGLE;
            return result;
        }
        #endregion
        #region SPLIT: public static CollisionBoundary FromRect(float x, float y, float width, float height)
        public static CollisionBoundary FromRect(float x, float y, float width, float height)
        {
            CollisionBoundary result = new CollisionBoundary();
            result.polygon = new MEATPolygon(x, y, width, height);
            result.type = TYPE_RECTANGLE;
            return result;
        }
        #endregion
        #region SPLIT: public static CollisionBoundary FromCircle(float radius)
        public static CollisionBoundary FromCircle(float radius)
        {
            CollisionBoundary result = new CollisionBoundary();
            result.circle = new MEATCircle(radius);
            result.type = TYPE_CIRCLE;
            return result;
        }
        #endregion
        #region SPLIT: public CollisionBoundary Clone()
        /// <summary>
        /// The shape is deep-cloned, but sprite and location are not carried over.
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
            c.Rotation = rotation;
            c.ScaleX = ScaleX;
            c.ScaleY = ScaleY;

            return c;
        }
        #endregion
        #region SPLIT: public void Draw(Graphics g, int h, int v)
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
        #endregion
        #region SPLIT: internal void SetLocation(float x, float y)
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
        #endregion
        #region SPLIT: public float Scale {set}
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
        #endregion
        #region SPLIT: public float ScaleX {set,get}
        public float ScaleX
        {
            get
            {
                return scale_x;
            }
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

                    // A circle can only scale uniformly, so setting one axis sets both.
                    case TYPE_CIRCLE:
                        {
                            circle.Scale = value;
                            scale_y = value;
                            break;
                        }
                }
            }
        }
        #endregion
        #region SPLIT: public float ScaleY {set,get}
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
        #endregion
        #region SPLIT: public float Rotation {set,get}
        public float Rotation
        {
            get
            {
                return rotation;
            }
            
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

                    // Rotation is stored for a circle but has no effect on its shape.
                    case TYPE_CIRCLE:
                        {
                            break;
                        }
                }
            }
        }
        #endregion
        #region SPLIT: public MEATRectangle BoundingBox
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
        #endregion
        #region SPLIT: public bool ContainsPoint(float x, float y)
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
        #endregion
        #region SPLIT: public Collision CollidesWith(CollisionBoundary c)
        /// <summary>
        /// The sprite pairing in the result is keyed by which shape the test reported as object_a.
        /// Pairing is only filled in when this boundary has a sprite.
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
        #endregion
    }
}
