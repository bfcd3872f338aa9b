/*
 * Defines the entries of a piece preview queue. Each QBlock picks a random color and shape from
 * the current level's probability tables, keeps a rotation in quarter turns within 0 to 3π/2, and
 * draws itself at a large scale when first in the queue and a small scale otherwise.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Tetramayhem
{
    /// <summary>
    /// Cast to int to index Graphics.blocks, so the order here must match that array.
    /// </summary>
    public enum BlockColor { NONE, RED, BLUE, GREEN, YELLOW, GREY };



    interface Droppable
    {
        Texture2D dropSprite { get; set; }
        void Draw(SpriteBatch sp, Vector2 pos, bool firstInQ);
    }

    /// <summary>
    /// QBlock.Draw never reads dropSprite.
    /// </summary>
    class QBlock : Droppable
    {
        protected internal BlockColor _color;
        protected internal BlockType _type;
        protected internal float rotation;
        protected internal float rotationIncrement = MathHelper.PiOver2;
        private Texture2D _dropSprite;
        public Texture2D dropSprite 
        {
            get { return _dropSprite; }
            set { _dropSprite = value; }
        }


        public QBlock()
        {
            // Util.Randomer returns an index that is cast straight to the enum, so each
            // probability array is read in enum order.
            _color = (BlockColor)Util.Randomer(LevelManager.currLevel.blockColorProbs);
            _type = (BlockType)Util.Randomer(LevelManager.currLevel.blockTypeProbs);
            rotation = 0;
        }

        public void rotateClock()
        {
            // Wraps at the bottom of the range: from 0 a clockwise turn gives -π/2, which is
            // replaced with 3π/2.
            rotation -= rotationIncrement;
            if (rotation == -rotationIncrement)
                rotation = rotationIncrement * 3;
        }

        public void rotateCC()
        {
            // Wraps at the top of the range: 3π/2 plus π/2 gives 2π, which resets to 0.
            rotation += rotationIncrement;
            if (rotation == rotationIncrement * 4)
                rotation = 0;
        }

        public void Draw(SpriteBatch sp, Vector2 pos, bool firstInQ)
        {
            if (firstInQ)
            {
                // The rotation is negated for drawing, and the scale is 0.35 for the head of the
                // queue against 0.13 for later entries.
                sp.Draw(Graphics.blocks[(int)_color],
                        pos,
                        Block.whereSpritesAre[(int)_type],
                        Color.White,
                        -this.rotation,
                        Block.spriteOrigins[(int)_type],
                        0.35f,
                        SpriteEffects.None,
                        0);
            }
            else
            {
                sp.Draw(Graphics.blocks[(int)_color],
                        pos,
                        Block.whereSpritesAre[(int)_type],
                        Color.White,
                        -this.rotation,
                        Block.spriteOrigins[(int)_type],
                        0.13f,
                        SpriteEffects.None,
                        0);
            }
        }
    }
}
