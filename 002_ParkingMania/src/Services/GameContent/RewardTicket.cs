/*
 * A reward that adds its amount to the player's tickets through CurrencyService when given. The
 * private constructor exists only so Clone can create a blank copy whose fields it then fills.
 */
using System;
using ParkingMania.Services.Data;
using ParkingMania.Services.Store;

namespace ParkingMania.Services.GameContent
{
    public class RewardTicket: Reward
    {
        private RewardTicket() 
        {}

        public RewardTicket(int amount): base(amount)
        {
            Type = RewardType.Ticket;
            PictureName = "common/icon_ticket";
        }

        public override void Give()
        {
            base.Give();
            CurrencyService.Instance.IncTickets(Amount);
        }

        protected override Reward _CreateClone()
        {
            return new RewardTicket();
        }
    }
}
