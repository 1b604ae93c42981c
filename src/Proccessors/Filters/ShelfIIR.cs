/*
 * Adds a ±20 dB gain parameter, used by the shelf and peak filters, ahead of the base IIR
 * parameters. Coefficients are recomputed whenever the gain changes.
 */
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.Filters
{
    public abstract class ShelfIIR : IIR
    {
        protected ProccessParameter gainParam ;

        abstract protected override void InitFilterCoefficient(object sender);

        protected override void InitParameters()
        {
            gainParam = new ProccessParameter();
            gainParam.Name = "Gain[dB]";
            gainParam.Value = 0;
            gainParam.MaxValue = 20;
            gainParam.MinValue = -20;
            gainParam.Step = 1;  
        
            parameters.Add(gainParam.Name, gainParam);
            // The handler is attached after the default is set, so the assignment of 0 above
            // cannot reach InitFilterCoefficient.
            gainParam.ValueChanged+=new CurrentValueChanged(InitFilterCoefficient);

            base.InitParameters();
        }

    }
}
