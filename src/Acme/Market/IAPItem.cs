using System;
using System.Collections.Generic;

namespace Acme.Market
{
    // A shop entry: how it is paid (Type), what it gives, its icon and texts.
    [Serializable]
    public class IAPItem
    {
        public string Uid;
        public IAPsType Type;
        public List<Valuable> Rewards;
        public string Icon_id;
        public string name_lang_key;
        public string Text;
    }
}
