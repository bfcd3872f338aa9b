using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
