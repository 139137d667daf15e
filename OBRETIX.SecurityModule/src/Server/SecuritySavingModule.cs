using System;
using Ralvatix.TDS.Tools;
using WT.DataBase.Setting;

namespace OBRETIX.SecurityModule.Server
{
    internal class SecuritySavingModule : DoubleIndexedSavingModule
    {
        //Идентификатор модуля для сохранения. [Login and Role database data container]
        public static readonly Guid _id = new Guid("88888888-0000-0000-0000-D1E372486062");

        /// <summary>
        /// Уникальный код модуля, осуществляющего хранение информации.
        /// </summary>
        public override Guid ID
        {
            get { return _id; }
        }

        private const String _csSecurity = "Security";

        /// <summary>
        /// Имя хранилища
        /// </summary>
        public override String StorageName
        {
            get { return _csSecurity; }
        }

        public static TransactionElementDoubleIndexed GetDataContainer(ESaveCellOp thatDo)
        {
            TransactionElementDoubleIndexed lContainer = new TransactionElementDoubleIndexed();

            lContainer.Module = _id;
            lContainer.OperationType = thatDo;

            return lContainer;
        }
    }
}
