/*
 * Stores the optical target settings under one configuration key: GetTarget reads and deserializes
 * them, creating a default record on first read, and SetTarget serializes and updates them. A
 * successful update raises OnTargetChanged with the new target; a failed update raises nothing.
 * Exceptions are logged and returned as null or false.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Services.Pcl.Utils;
using Services.Pcl.Poco;
using Services.Pcl.Interface;
namespace Services.Pcl.Services
{
    [Export(typeof(ITargetService))]
    [Shared]
    public class TargetService : ServiceBase, ITargetService
    {
        private Trimble.Ems.Lsi.IConfigureManager configManager;

        [ImportingConstructor]
        public TargetService(Trimble.Ems.Lsi.IConfigureManager configManager)
        {
            this.configManager = configManager;
        }
       
        /// <summary>
        /// 获取数据库中的选项
        /// </summary>
        /// <returns></returns>
        public OpticalTarget GetTarget()
        {

            try
            {
                string str;
                // Any failed read counts as a missing record, so the default is created and
                // returned instead.
                if (configManager.TryGetValue(ConfigTags.OpticalTarget, out str).IsSuccess() == false)
                {
                    return CreateTarget();
                }
                return str.DeserialContent<OpticalTarget>();
            }
            catch (Exception ex)
            {
                Log.Logger<TargetService>(this).Error(ex.ToString());
            }

            return null;
        }

        OpticalTarget CreateTarget()
        {
            // Prism height and both prism constants start as NaN, while the DR height starts at 0,
            // so code reading these fields must handle NaN.
            var init = new OpticalTarget() 
            {
                IsDR = false, 
                TargetType = "Prism", 
                IsLayserOn = false,
                TargetHightPrism = double.NaN, 
                TargetHightDR = 0,
                PrismConstant = double.NaN, 
                PrismConstantDisplay = double.NaN 
            };
            string strKey = ConfigTags.OpticalTarget;
            string content = init.SerialContent<OpticalTarget>();
            if (configManager.Add(strKey, content, false).IsSuccess())
            {
                string str;
                // Read-back check after Add; on failure the key is removed and GetTarget returns
                // null.
                if (configManager.TryGetValue(strKey, out str).IsSuccess() == false)
                {
                    configManager.Remove(strKey);
                    return null;
                }
                return init;
            }
            return null;
        }

        public bool SetTarget(OpticalTarget target)
        {
            try
            {
                string strKey = ConfigTags.OpticalTarget;
                string content = target.SerialContent<OpticalTarget>();
                bool r = configManager.Update(strKey, content).IsSuccess();
                // The handler runs inside the try, so if it throws, the error is logged and
                // SetTarget returns false even though the update was already stored.
                if (r && OnTargetChanged != null)
                {
                    OnTargetChanged(target);
                }
                return r;
            }
            catch (Exception ex)
            {
                Log.Logger<TargetService>(this).Error(ex.ToString());
            }
            return false;
        }

        #region 值改变通知事件
        public event Action<OpticalTarget> OnTargetChanged;
        #endregion
    }
}
