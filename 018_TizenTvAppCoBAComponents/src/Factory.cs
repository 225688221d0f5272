/*
 * Registers component classes with a ComponentVersionManager. For each class, GetComponents wraps
 * its static Alloc method in a DelegateFork inside a ComponentAgent and adds it under that class's
 * CLASS_ID. PConScreen resources are loaded first when work mode is set, and the method always
 * returns true.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
	public class Factory : IComponentFactory
	{
		/// <summary>
		/// Implementation of IComponentFactory.GetComponents().
		/// </summary>
		/// <param name="cvm">component versioning manager to register components.</param>
		/// <returns>The return value of success or fail.</returns>
		public bool GetComponents(ref ComponentVersionManager cvm)
		{
			// Resources load before any registration, and only when the static workMode flag is
			// set; otherwise registration goes ahead without them.
			if (ResourcePConScreen.workMode)
			{
				ResourcePConScreen.LoadResources();
			}
			cvm.Add(CompPConScreen.CLASS_ID, new ComponentAgent(new DelegateFork(CompPConScreen.Alloc), 1));
			cvm.Add(CompPConScreenLayer.CLASS_ID, new ComponentAgent(new DelegateFork(CompPConScreenLayer.Alloc), 1));
			cvm.Add(CompPConScreenTile.CLASS_ID, new ComponentAgent(new DelegateFork(CompPConScreenTile.Alloc), 1));
			cvm.Add(CompEdit.CLASS_ID, new ComponentAgent(new DelegateFork(CompEdit.Alloc), 1));
			cvm.Add(CompTVEdit.CLASS_ID, new ComponentAgent(new DelegateFork(CompTVEdit.Alloc), 1));
			cvm.Add(TopBanner.CLASS_ID, new ComponentAgent(new DelegateFork(TopBanner.Alloc), 1));
			cvm.Add(TopBannerLayer.CLASS_ID, new ComponentAgent(new DelegateFork(TopBannerLayer.Alloc), 1));
			cvm.Add(TopBannerTile.CLASS_ID, new ComponentAgent(new DelegateFork(TopBannerTile.Alloc), 1));

			cvm.Add(CompEditLayer.CLASS_ID, new ComponentAgent(new DelegateFork(CompEditLayer.Alloc), 1));
			cvm.Add(CompTC.CLASS_ID, new ComponentAgent(new DelegateFork(CompTC.Alloc), 1));
			// CompWorkMode is the only entry given 10 rather than 1 as the second ComponentAgent
			// argument.
			cvm.Add(CompWorkMode.CLASS_ID, new ComponentAgent(new DelegateFork(CompWorkMode.Alloc), 10));
			return true;
		}
	}
}
