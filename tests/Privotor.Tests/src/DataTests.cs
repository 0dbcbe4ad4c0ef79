/*
 * Runs the data layer's DAOs against the database that DbTest empties before each test. It covers
 * generated keys, reads by key or by SQL condition text, column-limited updates and reads,
 * deletes, composite keys, duplicate inserts, and how empty, zero and zero-date values read back.
 */
using System;
using System.Linq;
using PhantomDb.Entidades;
using Privotor.Data.DAO;
using Privotor.Entities;
using Privotor.Entities.Enums;
using Xunit;

namespace Privotor.Tests
{
    // The ORM replacement through the real DAOs.
    public class DataTests : DbTest
    {
        [Fact]
        public void InsertGetUpdateDeleteExists()
        {
            var dao = new JobDAO();
            Job a = dao.Insert(new Job { Name = "Balance", Codigo = "B1", Amount = 3, Fixamount = 1.5f, Cuantificable = true });
            Job b = dao.Insert(new Job { Name = "IVA", Codigo = "I1" });
            // The second key is the first plus one, and each insert returns the entity with its
            // generated key filled in.
            Assert.True(a.Idjob > 0 && b.Idjob == a.Idjob + 1);

            Job got = dao.Get(new Job { Idjob = a.Idjob });
            Assert.Equal("Balance", got.Name);
            Assert.Equal(1.5f, got.Fixamount);
            Assert.True(got.Cuantificable);
            Assert.Equal("IVA", dao.Get(Job.T.Codigo + "='I1'").Name);
            Assert.Null(dao.Get(Job.T.Codigo + "='X'"));

            got.Name = "Otro";
            got.Amount = 99;
            // Only the Amount column named in EditValue is written, so the name change to Otro
            // never reaches the table.
            dao.Update(got, new EditValue(Job.T.Amount));
            // Reading only Name and Amount leaves the other fields at their defaults, which is why
            // Cuantificable reads false though it was stored true.
            got = dao.Get(new Job { Idjob = a.Idjob }, Job.T.Name, Job.T.Amount);
            Assert.Equal("Balance", got.Name);
            Assert.Equal(99, got.Amount);
            Assert.False(got.Cuantificable);

            Assert.True(dao.Exists(b));
            dao.Delete(b);
            Assert.False(dao.Exists(b));
            Assert.False(dao.Exists(Job.T.Codigo + "='I1'"));
            Assert.Single(dao.List());
        }

        [Fact]
        public void CompositeKeyAndSave()
        {
            var dao = new ExtraDAO();
            dao.Insert(new Extra { Idextra = "k", User_iduser = "u1", Value = "1" });
            dao.Insert(new Extra { Idextra = "k", User_iduser = "u2", Value = "2" });
            // Save replaces the value of the existing k/u2 row only; the k/u1 row keeps 1.
            dao.Save(new Extra { Idextra = "k", User_iduser = "u2", Value = "3" });
            Assert.Equal("1", dao.Get(new Extra { Idextra = "k", User_iduser = "u1" }).Value);
            Assert.Equal("3", dao.Get(new Extra { Idextra = "k", User_iduser = "u2" }).Value);
            // Inserting a key pair that already exists returns null rather than throwing.
            Assert.Null(dao.Insert(new Extra { Idextra = "k", User_iduser = "u1", Value = "dup" }));
            // Both rows share Idextra k, so the distinct list has one entry and the plain list has
            // two.
            Assert.Single(dao.ListDistinct("1", Extra.T.Idextra));
            Assert.Equal(2, dao.List("1", Extra.T.Idextra).Count);
        }

        [Fact]
        public void PasswordIsStoredEncryptedAndLoginChecksIt()
        {
            NewUser("ana", UserType.Client);
            var dao = new UserDAO();
            Assert.NotEqual(Pass, dao.Get(new User { Iduser = "ana" }).Password);
            Assert.Equal("ana", dao.Login("ana", Pass).Iduser);
            Assert.Null(dao.Login("ana", "otra"));
            Assert.Equal("Nana Lana", dao.GetUserFullname("ana"));
        }

        [Fact]
        public void ZeroDatesAndNullValues()
        {
            var dao = new PayrequestDAO();
            // The empty resolver and the zero charge are stored as NULL, as the IS NULL check
            // below shows.
            Payrequest r = dao.Insert(new Payrequest { User_client = "ana", User_resolver = "", Charge = 0, Requestdate = DateTime.Now });
            dao.ExecuteQuery("UPDATE payrequest SET paydate='0000-00-00 00:00:00'");
            Assert.True(dao.Exists(Payrequest.T.User_resolver + " IS NULL AND " + Payrequest.T.Charge + " IS NULL"));
            Payrequest got = dao.Get(new Payrequest { Idpayrequest = r.Idpayrequest });
            // A zero date written straight into the table and a date never set both read back as
            // DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, got.Paydate);
            Assert.Equal(DateTime.MinValue, got.Resolveddate);
            Assert.Null(got.User_resolver);
        }
    }
}
