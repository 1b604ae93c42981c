/*
 * Turns each collected parameter info into a VstParameter and adds it to the given collection. A
 * single "Param" category is made in the constructor, and any info without a category is given
 * that category before its parameter is built.
 */
using Jacobi.Vst.Core;
using Jacobi.Vst.Framework;
using Levfier.GUI;
using Levfier.FileIO;
using System.Windows;
using Levfier.GUI.EditorControls;
using Levfier.GUI.MenuLabels;
using Levfier.GUI.Status;


namespace Levfier
{
	class PluginParameterFactory
	{
		public PluginParameterFactory()
		{
			Categories.Add(new VstParameterCategory() { Name = "Param" });
		}

		public Jacobi.Vst.Framework.VstParameterCategoryCollection Categories = new VstParameterCategoryCollection();
		public Jacobi.Vst.Framework.VstParameterInfoCollection ParameterInfos = new VstParameterInfoCollection();

		public void CreateParameters(Jacobi.Vst.Framework.VstParameterCollection parameters)
		{
			foreach (VstParameterInfo info in ParameterInfos)
			{
				if (Categories.Count > 0 && null == info.Category)
				{
					// This changes the info itself, so the category stays set on later calls.
					info.Category = Categories[0];
				}

				VstParameter parameter = new VstParameter(info);
				parameters.Add(parameter);
			}
		}
	}
}
