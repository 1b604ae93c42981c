/*
 * Declares a delegate type for callbacks that receive only the sender object.
 */
namespace Levfier.Proccessors.Parameters
{
    public delegate void ValueChangedEventHandler(object sender);
}
