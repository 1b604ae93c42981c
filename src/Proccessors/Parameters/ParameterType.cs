/*
 * Names the two kinds of parameter: Value and Bool.
 */
namespace Levfier.Proccessors.Parameters
{
    public enum ParameterType { Value, Bool }
}
