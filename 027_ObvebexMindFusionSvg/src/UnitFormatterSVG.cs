using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml.XPath;
using SD = System.Drawing;
using System.Drawing.Text;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Svg
{
    #region Public enumerations and structures

    /// <summary>
    /// Where text sits relative to the path it follows.
    /// </summary>
    public enum TextPathPosition
    {
        OverPath = 0,
        CenterPath = 1,
        UnderPath = 2,
    }

    /// <summary>
    /// Horizontal placement of text along its path.
    /// </summary>
    public enum TextPathAlign
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    /// <summary>
    /// How GetImageDim places an image in its rectangle. Description and Document have no case
    /// there and make it return false.
    /// </summary>
    public enum ImageAlign
    {
        /// <summary>
        /// Places image at explicit x and y coordinated
        /// </summary>
        Description = 0,
        /// <summary>
        /// Centers image in given rectangle
        /// </summary>
        Center = 1,
        /// <summary>
        /// Adjusts image scale to fit within given rectangle 
        /// keeping its aspect ratio
        /// </summary>
        Fit = 2,
        /// <summary>
        /// Stretches image to fill entire rectangle
        /// </summary>
        Stretch = 3,
        /// <summary>
        /// Tiles image onto itself until consumes entire rectangle
        /// </summary>
        Tile = 4,
        /// <summary>
        /// Aligns top left corner of a picture with bounding rectangle top left corner
        /// </summary>
        TopLeft = 5,
        /// <summary>
        /// Aligns bottom left corner of a picture with bounding rectangle bottom left corner
        /// </summary>
        BottomLeft = 6,
        /// <summary>
        /// Aligns top right corner of a picture with bounding rectangle top right corner
        /// </summary>
        TopRight = 7,
        /// <summary>
        /// Aligns bottom right corner of a picture with bounding rectangle bottom right corner
        /// </summary>
        BottomRight = 8,
        /// <summary>
        /// Centers a picture horizontally at the top of the bounding rectangle
        /// </summary>
        TopCenter = 9,
        /// <summary>
        /// Centers a picture horizontally at the bottom of the bounding rectangle
        /// </summary>
        BottomCenter = 10,
        /// <summary>
        /// Centers a picture vertically at the left side of the bounding rectangle
        /// </summary>
        MiddleLeft = 11,
        /// <summary>
        /// Centers a picture vertically at the right side of the bounding rectangle
        /// </summary>
        MiddleRight = 12,
        /// <summary>
        /// Place image in document same as it placed in rectangle
        /// </summary>
        Document = 13
    } 
    #endregion

    /// <summary>
    /// Direction of a step. None means no movement.
    /// </summary>
    enum StepDirection
    {
        None,
        Up,
        Left,
        Down,
        Right
    }
}
