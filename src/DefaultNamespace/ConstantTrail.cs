/*
 * Declares an empty class with no fields or methods.
 */
namespace DefaultNamespace
{
    public class ConstantTrail
    {
    }
}
