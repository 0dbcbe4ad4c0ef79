/*
 * Checks entity logic without the database: status labels and their failure on unknown values, an
 * item's total, accumulating message state, and user search and connection. The assembly attribute
 * turns off parallel runs, so the database tests in this assembly never touch the shared tables at
 * the same time.
 */
using System;
using Privotor.Entities;
using Privotor.Entities.Enums;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Privotor.Tests
{
    // Status labels and the entity rules the services rest on.
    public class EntitiesTests
    {
        [Fact]
        public void StatusLabelsAndUnknownValues()
        {
            Assert.Equal("Conformada", StatusOrder.ToString(OrderStatus.Archived));
            Assert.Equal("Liquidada", StatusOrder.ToString(OrderStatus.Payed));
            Assert.Equal("Finalizado", StatusJob.ToString(OrderItemStatus.Finished));
            Assert.Equal("Asignada", StatusJob.ToString(OrderItemStatus.Unstarted));
            object[] combo = ComboOrderStatus.GetComboOrderStatus();
            Assert.Equal(7, combo.Length);
            Assert.Equal("Supervisada", combo[0].ToString());
            Assert.Equal((int)OrderStatus.Payed, ((ComboOrderStatus)combo[6]).Value);
            // Only mapped values have labels; an unknown order status, the item status Validated
            // or combo value 9 throws a plain Exception.
            Assert.Throws<Exception>(() => StatusOrder.ToString((OrderStatus)42));
            Assert.Throws<Exception>(() => StatusJob.ToString(OrderItemStatus.Validated));
            Assert.Throws<Exception>(() => new ComboOrderStatus(9));
        }

        [Fact]
        public void ItemTotalIsAmountPlusQuantityTimesFixamount()
        {
            var item = new Orderitem { Amount = 100, Quantity = 3, Fixamount = 20 };
            // The total is amount plus quantity times fixamount: 100 + 3 × 20 = 160.
            Assert.Equal(160f, item.GetTotal());
            item.UpdateTotal();
            Assert.Equal(160f, item.Subtotal);
            // UpdateTotal also stamps Mod_date with the current time.
            Assert.True((DateTime.Now - item.Mod_date).TotalSeconds < 5);
        }

        [Fact]
        public void MessageStateBitsAccumulate()
        {
            var m = new Message { State = (short)MessageState.None };
            Assert.False(m.IsViewed);
            m.SetViewed();
            m.SetSenderDeleted();
            Assert.True(m.IsViewed);
            // The setters add to State rather than replace it, so it ends here at 5.
            Assert.Equal(5, m.State);
            m = new Message { State = (short)MessageState.ForumMessage };
            m.SetReceiverDeleted();
            // A receiver-side delete doesn't mark a forum message viewed.
            Assert.False(m.IsViewed);
            Assert.Equal(10, m.State);
        }

        [Fact]
        public void UserSearchAndConnection()
        {
            var u = new User { Iduser = "ab", Lname = "Lee", Connected = true, Connectionsignal = DateTime.Now.AddSeconds(-90) };
            Assert.Equal("ab Lee", u.ToString());
            // A match on any word of the query, ignoring case, is enough: zz misses but lee finds
            // Lee.
            Assert.True(u.Search("zz lee"));
            Assert.False(u.Search("zz"));
            // Connected alone isn't enough: a 90-second-old signal counts as disconnected, and a
            // fresh one as connected.
            Assert.False(u.IsConnected());
            u.Connectionsignal = DateTime.Now;
            Assert.True(u.IsConnected());
        }
    }
}
