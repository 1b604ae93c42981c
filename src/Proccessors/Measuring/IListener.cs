/*
 * Declares Update, a delegate with no parameters and no return value.
 */
namespace Levfier.Proccessors.Measuring
{
    public delegate void Update();
}
