/*
 * Builds the starting model from the chapter's configurator resource: it copies stack limits, pack
 * dimensions and capacity, sets a 2-by-1 matrix, lists the insolation options and selects the
 * default insolation, which cascades into power, consumption and autarky. Without a resource the
 * model keeps its default values.
 */
using NordaVan.TCore.TModel;
using System.Linq;
using UnityEngine;

namespace NordaVan.Albevex.TBatteryConfigurator {
	public class BatteryConfiguratorModelComponent : GenericModelComponent<BatteryConfiguratorModel> {

		#region private protected
		[SerializeField]
		ChapterBatteryConfigurator _chapterBatteryConfigurator;
		#endregion


		#region implementation GenericModelComponent<T>
		protected override BatteryConfiguratorModel CreateModel() {
			BatteryConfiguratorModel result = new BatteryConfiguratorModel();
			ROBatteryConfigurator ro = _chapterBatteryConfigurator != null ? _chapterBatteryConfigurator.Resource : null;

			if (ro != null) {
				result.BatteryStackRowLimit = ro.BatteryStackRowLimit;
				result.BatteryStackColumnLimit = ro.BatteryStackColumnLimit;

				result.BatteryWidth = ro.BatteryWidthMM;
				result.BatteryPackHeight = ro.BatteryPackHeightMM;
				result.BatteryBaseHeight = ro.BatteryBaseHeightMM;
				result.BatteryGapWidth = ro.BatteryGapWidthMM;
				result.BatteryGapHeight = ro.BatteryGapHeightMM;
				result.BatteryGroundDistance = ro.BatteryGroundDistanceMM;
				result.CapacityPerPack = ro.CapacityPerPack;
				// The matrix is set before the insolation cascade because the autarky lookup at
				// its end indexes by rows times columns, here 2.
				result.BatterySystemRows = 2;
				result.BatterySystemColumns = 1;

				result.InsolationValues = ro.InsolationInfos.Select(x => x.Insolation).ToArray();
				BatteryInputValuesControl.SetInsolationStatic(ro.InsolationDefault, result, ro.InsolationInfos);
			}

			return result;
		}
		#endregion
	}
} //end of namespace
