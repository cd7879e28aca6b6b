/*
 * Draws a highlight frame around the adorned element. A red outline is padded out from the
 * element's desired size, and a white outline sits one pen width farther out. In both outlines the
 * top-right corner is pushed right, so the right edge slants.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace SonicStudioNB
{
    public class HighlightAdorner : Adorner
    {
        public HighlightAdorner(UIElement adornedElement) : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Get the bounds of the element
            Rect elementBounds = new Rect(AdornedElement.DesiredSize);
            SolidColorBrush red = new SolidColorBrush(Color.FromRgb(168, 12, 49));
            SolidColorBrush white = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            double whitePenWidth = 1.0;
            double redPenWidth = 1.0;

            Pen redPen = new Pen(red, redPenWidth);
            Pen whitePen = new Pen(white, whitePenWidth);

            double padding = 5;
            // The white frame sits one white pen width outside the red one, giving 6 units of
            // padding, and it reuses the red frame's heightDifference.
            double outerPadding = padding + whitePenWidth;

            // For a 100 by 40 element, the padded left edge runs from (-5,-5) to (-5,45), length
            // 50. heightDifference is then 50 / 2.5 = 20, so the red top-right corner lands at
            // (125,-5) while bottom-right stays at (105,45).
            double heightRatio = 2.5;

            Point topLeft = elementBounds.TopLeft + new Vector(-padding, -padding);
            Point bottomLeft = elementBounds.BottomLeft + new Vector(-padding, padding);

            // Compute the difference vector
            double arrowLength = (topLeft - bottomLeft).Length;

            // Calculate the height based on the given ratio
            double heightDifference = arrowLength / heightRatio;

            Point topRight = elementBounds.TopRight + new Vector(padding + heightDifference, -padding);
            Point bottomRight = elementBounds.BottomRight + new Vector(padding, padding);

            drawingContext.DrawLine(redPen, topLeft, topRight);
            drawingContext.DrawLine(redPen, topRight, bottomRight);
            drawingContext.DrawLine(redPen, bottomRight, bottomLeft);
            drawingContext.DrawLine(redPen, bottomLeft, topLeft);

            Point whiteTopLeft = elementBounds.TopLeft + new Vector(-outerPadding, -outerPadding);
            Point whiteTopRight = elementBounds.TopRight + new Vector(outerPadding + heightDifference, -outerPadding);
            Point whiteBottomRight = elementBounds.BottomRight + new Vector(outerPadding, outerPadding);
            Point whiteBottomLeft = elementBounds.BottomLeft + new Vector(-outerPadding, outerPadding);

            drawingContext.DrawLine(whitePen, whiteTopLeft, whiteTopRight);
            drawingContext.DrawLine(whitePen, whiteTopRight, whiteBottomRight);
            drawingContext.DrawLine(whitePen, whiteBottomRight, whiteBottomLeft);
            drawingContext.DrawLine(whitePen, whiteBottomLeft, whiteTopLeft);
        }
    }
}
