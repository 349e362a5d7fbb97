using System;
using mercApp.models.types;

namespace mercApp.core {

	/// <summary>
	/// Price of starting a job without enough wares: one coin per started WARES_PER_COIN missing
	/// wares, summed over all resources.
	/// </summary>
	public static class BuyAndStart {
		public const int WARES_PER_COIN = 10;

		public static int GetCoinsNeeded(Ware have, Ware cost) {
			int missing = Math.Max(0, cost.food - have.food) + Math.Max(0, cost.buildingMat - have.buildingMat)
				+ Math.Max(0, cost.fuel - have.fuel) + Math.Max(0, cost.ammo - have.ammo);
			return (missing + WARES_PER_COIN - 1) / WARES_PER_COIN;
		}
	}

}
