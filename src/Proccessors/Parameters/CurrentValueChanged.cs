/*
 * Callback signature that passes only the sender object, with no event arguments and no return
 * value.
 */
namespace Levfier.Proccessors.Parameters
{
    public delegate void CurrentValueChanged(object sender);
}
