/*
 * Keeps a saved list of mail messages, each holding an item uid and a quantity. The list is loaded
 * once in the constructor and saved through IDataService after every add or remove. PutMessage
 * splits large quantities into several messages, one per item stack, and RemoveMessage takes one
 * message out by its list index.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Things.Models;

namespace DefaultNamespace.ModernShop.Mail
{
    public class MailManager
    {
        private const string SAVE_KEY = "mail.messages.data";
        
        private readonly IDataService _dataService;
        private readonly Items        _items;
        
        /// <summary>
        /// Never null after construction, because Load always assigns it.
        /// </summary>
        private MailMessages _data;
        
        public MailManager(IDataService dataService, Items items)
        {
            _dataService = dataService;
            _items = items;
            Load();
        }

        /// <summary>
        /// Splits the message into stack-sized pieces before storing them, so each stored message
        /// fits in one stack.
        /// </summary>
        public void PutMessage(MailMessage message)
        {
            var list = GetStackMessages(message);
            _data.Messages.AddRange(list);
            Save();
        }

        /// <summary>
        /// Example: Quantity 250 with StackSize 100 gives two messages of 100 and one of 50.
        /// Quantity 100 keeps the original message as the only entry.
        /// </summary>
        private List<MailMessage> GetStackMessages(MailMessage message)
        {
            var result = new List<MailMessage>();
            var stackSize = _items.Get(message.Item).StackSize;
            if (message.Quantity <= stackSize)
            {
                result.Add(message);
                return result;
            }

            var amount = message.Quantity / stackSize;
            var rem = message.Quantity % stackSize;

            for (var i = 0; i < amount; i++)
            {
                result.Add(new MailMessage(message.Item, stackSize));
            }

            if (rem != 0)
            {
                result.Add(new MailMessage(message.Item, rem));
            }

            return result;
        }

        /// <summary>
        /// Returns the live list, not a copy. Changes made through it are stored only when a later
        /// PutMessage or RemoveMessage saves.
        /// </summary>
        public List<MailMessage> GetMessages()
        {
            return _data.Messages;
        }

        /// <summary>
        /// An index outside the list is ignored, and nothing is saved.
        /// </summary>
        public void RemoveMessage(int index)
        {
            if(index < 0 || index >= _data.Messages.Count) return;

            _data.Messages.RemoveAt(index);
            Save();
        }

        public int CountMessages()
        {
            return _data != null && _data.Messages != null ? _data.Messages.Count : 0;
        }
        
        /// <summary>
        /// Starts from an empty container, so a missing save key gives an empty mailbox.
        /// </summary>
        private void Load()
        {
            _data = new MailMessages();
            if (_dataService.Has(SAVE_KEY))
            {
                _data = _dataService.GetObject<MailMessages>(SAVE_KEY);
            }
        }

        private void Save()
        {
            if (_data == null) return;
            _dataService.SetObject(SAVE_KEY, _data);
        }
    }

    [System.Serializable]
    public class MailMessage
    {
        public string Item;
        public int Quantity;

        public MailMessage(string item, int quantity)
        {
            Item = item;
            Quantity = quantity;
        }
    }

    [System.Serializable]
    public class MailMessages
    {
        public List<MailMessage> Messages;

        public MailMessages()
        {
            Messages = new List<MailMessage>();
        }
    }
}
