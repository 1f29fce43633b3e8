/*
 * Draws into a Texture2D with integer pixel routines. A filled circle is built from horizontal
 * spans stepped by a midpoint circle loop, lines use a Bresenham loop, and a filled square is
 * written in one block from a cached color array. SetPixel and SetPixels32 change only the
 * texture's CPU copy, and nothing here calls Apply.
 */
using UnityEngine;

namespace SplatterSystem
{
    public static class BitmapDraw
    {
        /// <summary>
        /// Cached between calls to DrawFilledSquare and reused while it is large enough and its
        /// first element matches the requested color.
        /// </summary>
        static Color32[] colorsArray;

        public static void DrawFilledCircle(Texture2D texture, int x, int y, int radius, Color color)
        {
            int offsetX = radius;
            int offsetY = 0;
            int delta = 1 - offsetX;

            // Each pass draws four horizontal spans that mirror one octant point. For radius 2:
            // offsetX 2, offsetY 0, delta -1. After drawing, offsetY becomes 1 and delta becomes
            // 2. On the next pass offsetY becomes 2, delta is not negative, so offsetX drops to 1
            // and delta becomes 6. The loop ends because 1 < 2.
            while (offsetX >= offsetY)
            {
                DrawLine(texture, offsetX + x, offsetY + y, -offsetX + x, offsetY + y, color);
                DrawLine(texture, offsetY + x, offsetX + y, -offsetY + x, offsetX + y, color);
                DrawLine(texture, -offsetX + x, -offsetY + y, offsetX + x, -offsetY + y, color);
                DrawLine(texture, -offsetY + x, -offsetX + y, offsetY + x, -offsetX + y, color);

                offsetY++;


                if (delta < 0)
                {
                    delta += 2 * offsetY + 1;
                }
                else
                {
                    offsetX--;
                    delta += 2 * (offsetY - offsetX + 1);
                }
            }
        }

        /// <summary>
        /// Fastests way
        /// 
        /// Parameters:
        /// </summary>
        /// <param name="texture"> Bitmap texture</param>
        /// <param name="x"> Square center position on texture in pixel x</param>
        /// <param name="y"> Square center position on texture in pixel y</param>
        /// <param name="sideSize"> Square side size in pixels</param>
        /// <param name="color">Square color</param>
        public static void DrawFilledSquare(Texture2D texture, int x, int y, int sideSize, Color color)
        {
            // The cache is rebuilt when it is missing, smaller than (2*sideSize)², or filled with
            // another color. A larger cached array is reused as is.
            if (colorsArray == null || colorsArray.Length < sideSize * sideSize * 4 || colorsArray.Length <= 0 || colorsArray[0] != color)
            {
                colorsArray = new Color32[sideSize * sideSize * 4];

                for (int i = 0; i < colorsArray.Length; i++)
                {
                    colorsArray[i] = color;
                }
            }


            // The block is 2*sideSize pixels on each side and starts at pixel (x, y) as its
            // lower-left corner.
            texture.SetPixels32(x, y, sideSize * 2, sideSize * 2, colorsArray);
        }

        public static void DrawLine(Texture2D texture, Vector3 start, Vector3 end, Color color)
        {
            DrawLine(texture, (int)start.x, (int)start.y, (int)end.x, (int)end.y, color);
        }

        public static void DrawLine(Texture2D texture, Vector2 start, Vector2 end, Color color)
        {
            DrawLine(texture, (int)start.x, (int)start.y, (int)end.x, (int)end.y, color);
        }

        public static void DrawLine(Texture2D texture, int x0, int y0, int x1, int y1, Color color)
        {
            // Steep lines swap axes so the loop always steps along the longer axis. The endpoints
            // are then ordered left to right.
            bool steep = System.Math.Abs(y1 - y0) > System.Math.Abs(x1 - x0);
            if (steep)
            {
                Swap(ref x0, ref y0);
                Swap(ref x1, ref y1);
            }
            if (x0 > x1)
            {
                Swap(ref x0, ref x1);
                Swap(ref y0, ref y1);
            }

            int dx = x1 - x0;
            int dy = System.Math.Abs(y1 - y0);
            int error = dx / 2;

            int ystep;
            int y = y0;

            if (y0 < y1)
            {
                ystep = 1;
            }
            else
            {
                ystep = -1;
            }

            // The x1 column is never plotted. For example, (0,0) to (4,2) plots (0,0), (1,0),
            // (2,1) and (3,1), and a zero-length line plots nothing.
            for (int x = x0; x < x1; x++)
            {
                if (steep)
                {
                    texture.SetPixel(y, x, color);
                }
                else
                {
                    texture.SetPixel(x, y, color);
                }
                error -= dy;
                if (error < 0)
                {
                    y += ystep;
                    error += dx;
                }
            }
        }

        static void Swap(ref int x, ref int y)
        {
            int c = x;
            x = y;
            y = c;
        }
    }
}
