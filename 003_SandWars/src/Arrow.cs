using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Vec2 = Vault.Vector2;

namespace SandWars
{
    /// <summary>
    /// The Arrow class represents the offscreen point indicator
    /// </summary>
    public class Arrow
    {
        /// <summary>
        /// Recomputed on every Update; Destination() uses it as the top-left corner of the drawn
        /// frame.
        /// </summary>
        private Vec2 position;
        private float angle;
        private Texture2D texture;
        /// <summary>
        /// Horizontal pixel start of the frame inside the texture: 0 for the axis-aligned frame,
        /// Width for the diagonal frame.
        /// </summary>
        private int offset;

        /// <summary>
        /// Initializes an offscreen point indicator
        /// </summary>
        /// <param name="content">The content manager from which the texture is loaded</param>
        public Arrow(ContentManager content)
        {
            texture = content.Load<Texture2D>("Gui\\HUDArrow");
        }

        /// <summary>
        /// Updates the position of the indicator
        /// </summary>
        /// <param name="target">The position in world coordinates of the offscreen target</param>
        public void Update(Vec2 target)
        {
            // Directions are measured from player 0 only, whatever the player count.
            Vec2 playerPosition = new Vec2(Arena.Players.Player(0).Position().x, Arena.Players.Player(0).Position().y);
            //Calculate the angle to the target.

            Vec2 dif = (target - playerPosition).Normalize();
            float screenWidth = Arena.Renderer.Graphics.Device.Viewport.Width;
            float screenHeight = Arena.Renderer.Graphics.Device.Viewport.Height;

            //Calculate the indicator's position on the side of the screen.
            float x = 0;
            float y = 0;

            // Scale the unit direction so that its larger component becomes ±1 and the smaller one
            // stays within [-1, 1]. This puts the point on the border of a square.
            if (Math.Abs(dif.x) > Math.Abs(dif.y))
            {
                x = (dif.x > 0) ? -1 : 1;
                float k = x / dif.x;
                y = dif.y * k;
            }
            else
            {
                y = (dif.y > 0) ? -1 : 1;
                float k = y / dif.y;
                x = dif.x * k;
            }

            //convert to pixel coordinates
            x = (screenWidth + x * (screenWidth - Width)) / 2;
            y = (screenHeight + y * (screenHeight - Height)) / 2;
            position = new Vec2(x, y);

            //The multiplication by 3, 1, or 0 makes sure that the angle will later be divided towards either 2, 1, or zero, the combination of which causes the arrow to point in any of the four directions that determine its orientation in the Draw function.
            angle = (float)Math.Atan2(dif.y, dif.x) + (3 * MathHelper.Pi / 2);

            //This causes corners to be pointed at when they should be, and makes sure the indicator doesn't parallel an axis.
            if (Math.Abs((angle % MathHelper.PiOver2) - MathHelper.PiOver4) > MathHelper.Pi / 8)
            {
                // More than PI/8 away from a diagonal, so use the first frame.
                offset = 0;
            }
            else
            {
                // Near a diagonal, so use the second frame, which starts Width pixels into the
                // texture.
                offset = Width;
            }

            //(2*angle + PI/4)/(PI/2) because it makes a circle into 4 quadrants. That way we can round any angle to a multiple of PI/2, which will be used to determine the actual angle of rotation of the texture.
            float angleMod = MathHelper.PiOver4 * (int)((2 * angle + MathHelper.PiOver4) / MathHelper.PiOver2);
            // Atan2 returns (-PI, PI] and 3PI/2 was added, so angle lies in (PI/2, 5PI/2]. Both
            // int casts therefore see positive values and act as a floor. angleMod is the nearest
            // multiple of PI/4. This line keeps a multiple of PI/2 by flooring 2*angle/PI + 1/4.
            // For example, Atan2 = 0 gives angle 4.712: 6.5 truncates to 6, so angleMod is 3PI/2,
            // and 3.25 truncates to 3, so angle is 3PI/2.
            angle = MathHelper.PiOver2 * (int)((2 * angle + MathHelper.PiOver4) / MathHelper.Pi);

            // Unit vector in the snapped direction. Components along an axis are float residue
            // near 0, and diagonal ones are about ±0.707.
            position = new Vec2(0, -1) * Matrix2x2.Rotation(angleMod);

            //So the arrow doesn't move upwards on a lower resolution.
            if (Math.Abs(position.x) > 0.1f)
            {
                // A diagonal component of about 0.707 is pushed out to ±1 so the indicator sits in
                // a corner. Components under 0.1 stay near 0, the middle of the screen.
                position.x /= Math.Abs(position.x);
            }

            if (Math.Abs(position.y) > 0.1f)
            {
                position.y /= Math.Abs(position.y);
            }

            // Maps -1..1 to Width/2..screenWidth-Width/2. For a 1280 wide viewport and Width 32,
            // -1 gives 16, 0 gives 640 and 1 gives 1264.
            position.x = (screenWidth + position.x * (screenWidth - Width)) / 2;
            position.y = (screenHeight + position.y * (screenHeight - Height)) / 2;
        }

        /// <summary>
        /// Gets the position of the indicator
        /// </summary>
        public Vec2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Gets the angle of the indicator
        /// </summary>
        public float Angle
        {
            get { return angle; }
        }

        /// <summary>
        /// Gets the texture of the indicator
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
        }

        /// <summary>
        /// Gets the width of the frame to capture from the texture
        /// </summary>
        public int Width
        {
            // The texture holds two frames side by side, each half its width. Source() picks one
            // through offset.
            get { return texture.Width / 2; }
        }

        /// <summary>
        /// Gets the height of the frame to capture from the texture
        /// </summary>
        public int Height
        {
            get { return texture.Height; }
        }

        /// <summary>
        /// Gets the source rectangle of the indicator
        /// </summary>
        public Rectangle Source()
        {
            return new Rectangle(offset, 0, Width, Height);
        }

        /// <summary>
        /// Gets the destination rectangle of the indicator
        /// </summary>
        public Rectangle Destination()
        {
            return new Rectangle((int)position.x, (int)position.y,
                Width, Height);
        }
    }
}
