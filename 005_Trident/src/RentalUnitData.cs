/*
 * Turns a server rental offer into a unit record: it keeps the offer's id and price and builds the
 * unit itself through the base SetDummy from the unit id and level, so rentals can pass through
 * the same UserUnitData code as owned units.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RentalUnitData : UserUnitData {
	public RentalUnitData(Dictionary<string, object> data) {
        // The key unitId is read twice, as a ulong for rentalUnitId and as a uint for the base
        // unit, with a different last argument to DataGetter.
        rentalUnitId = DataGetter.GetDictData<ulong> (data, "unitId", false);
        price = DataGetter.GetDictData<int>(data, "price", false);

		// A rental gets no end time; DateTime.MinValue is passed on to SetDummy together with 0.
		endTime = DateTime.MinValue;
		uint unitId = DataGetter.GetDictData<uint>(data, "unitId", true);
		ushort level = DataGetter.GetDictData<ushort>(data, "level", false);

		SetDummy(unitId, level, endTime, 0);

		// 通常ユニットと混ぜないためにレンタルフラグを強制する
		rentalFlag = 1;
    }

    public ulong rentalUnitId
    {
        get;
        private set;
    }

    public int price
    {
        get;
        private set;
    }

	public DateTime endTime{
		get;
		private set;
	}
}
