namespace Informer.Common.Classes
{
    /// <summary>
    /// A rectangle in whole pixels; Tag names what the area belongs to, such as an active zone's
    /// control.
    /// </summary>
    public class SimpleRect
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int W { get; set; }
        public int H { get; set; }
        public object Tag { get; set; }

        public SimpleRect()
        {
        }

        public SimpleRect(int x, int y, int w, int h)
        {
            X = x;
            Y = y;
            W = w;
            H = h;
        }

        /// <summary>
        /// The left and top edges belong to the rectangle, the right and bottom ones do not.
        /// </summary>
        public bool isIn(int x, int y)
        {
            return x >= X && x < X + W && y >= Y && y < Y + H;
        }

        public bool EqualBounds(SimpleRect r)
        {
            return r != null && r.X == X && r.Y == Y && r.W == W && r.H == H;
        }
    }
}
