/*
 * Pairs an area name with a validity flag for a validation command.
 */
using System;

namespace ViewMaker.Core
{
    [Serializable]
    public class ValidateViewCommandInfo
    {
        private string _areaName;
        private bool _isValid;

        public ValidateViewCommandInfo()
        {
            // Starts out valid, so the result stays true unless something explicitly sets it
            // false.
            IsValid = true;
        }

        public string AreaName
        {
            get { return _areaName; }
            set { _areaName = value; }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }
    }
}
