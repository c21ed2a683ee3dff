/*
 * Describes an optical target: its type, a laser flag, two stored heights and two prism constants.
 * IsDR chooses which stored height TargetHight reads and writes.
 */
using System;

namespace Services.Pcl.Utils
{
    public class OpticalTarget
    {
        public OpticalTarget()
        {
            IsDR = false;
        }

        public bool IsDR { get; set; }

        public String TargetType { get; set; }

        public Boolean IsLayserOn { get; set; }

        /// <summary>
        /// 棱镜高
        /// </summary>
        public Double TargetHightPrism { get; set; }

        /// <summary>
        /// diao头高
        /// </summary>
        public Double TargetHightDR { get; set; }

        /// <summary>
        /// Routes through IsDR: setting 1.5 with IsDR false stores it in TargetHightPrism. Turning
        /// IsDR on afterwards makes the getter return TargetHightDR instead, and the prism value
        /// stays stored.
        /// </summary>
        public Double TargetHight
        {
            get
            {
                return IsDR ? TargetHightDR : TargetHightPrism;
            }
            set
            {
                if (IsDR)
                {
                    TargetHightDR = value;
                }
                else
                {
                    TargetHightPrism = value;
                }
            }
        }

        /// <summary>
        /// 棱镜常数
        /// </summary>
        public Double PrismConstant { get; set; }

        /// <summary>
        /// 全站仪使用的棱基常数
        /// </summary>
        public Double PrismConstantDisplay { get; set; }
    }
}
