/*
 * Lists the five drawing tools a user can pick from: line, circle, fill, pen and eraser.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace BeldeVia.Training.UI
{
	public enum DrawingToolType
	{
		Line,
		Circle,
		Fill,
		Pen,
		Eraser
	}
}
