/*
 * Directions an arrow can point, plus none and both ways.
 */
namespace CSharpAPI
{
    public enum ArrowDirectionType
    {
        None,
        Up,
        Down,
        Right,
        Left,
        Both
    }
}
