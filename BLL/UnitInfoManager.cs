/*
 * Returns the shared CommonData.AllUnitList when it has entries, and otherwise loads the units
 * from BLL.TDAL.UnitInfoService without storing them back; unit details by number pass straight
 * through.
 */
using System;
using System.Collections.Generic;

namespace BLL
{
    public class UnitInfoManager
    {
        public List<Models.UnitInfo> GetUnitList()
        {
            if (Models.CommonData.AllUnitList == null || Models.CommonData.AllUnitList.Count < 1)
            {
                return new BLL.TDAL.UnitInfoService().GetUnitList();
            }
            else
            {
                return Models.CommonData.AllUnitList;
            }
        }

        
        public static List<Models.UnitDetail> GetUnitDetailByNo(int uNo)
        {
            return BLL.TDAL.UnitInfoService.GetUnitDetailByNo(uNo);
        }
        

    }
}
