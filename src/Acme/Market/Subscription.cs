/*
 * A subscription handed to purchase callbacks, naming only its uid.
 */
namespace Acme.Market
{
    public class Subscription
    {
        public readonly string Uid;

        public Subscription(string uid)
        {
            Uid = uid;
        }
    }
}
