/*
 * Orders upgrade steps by the Priority in their UpgradeLogicAttribute, with lower values sorting
 * first.
 */
using System;
using System.Collections.Generic;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure
{
    public class UpgradeLogicComparer : IComparer<IDbUpgradeLogic>
    {
        public int Compare(IDbUpgradeLogic x, IDbUpgradeLogic y)
        {
            // Each compared type must carry the attribute itself, because inherited attributes are
            // ignored and index 0 is read.
            int xValue = ((UpgradeLogicAttribute)x.GetType()
                                                 .GetCustomAttributes(typeof(UpgradeLogicAttribute),
                                                                      false)[0]).Priority;

            int yValue = ((UpgradeLogicAttribute)y.GetType()
                                                 .GetCustomAttributes(typeof(UpgradeLogicAttribute),
                                                                      false)[0]).Priority;

            // Equal priorities return 0, so their relative order is left to the sort.
            return xValue.CompareTo(yValue);

        }
    }
}
