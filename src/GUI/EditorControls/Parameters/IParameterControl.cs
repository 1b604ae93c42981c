/*
 * Declares a parameter control: it attaches and detaches drawable chain controls, takes a
 * name-keyed parameter dictionary, and exposes settable maximum and minimum values.
 */
using Levfier.GUI.EditorControls;
using Levfier.Proccessors.Parameters;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Levfier.GUI.EditorControls.Parameters
{
    public interface IParameterControl
    {
        void SetParameterChainControl(IDrawable chainControl);
        void RemoveParameterChainControl(IDrawable chainControl);
        void SetParameters(IDictionary<string, ProccessParameter> parameters);
        Double MaxValue { get; set; }
        Double MinValue { get; set; }

    }
}
