/*
 * Checks account behaviour against the database through the business services: changing a password
 * and its two refusal messages, user lookups and the CUIT check digit, typed options kept in the
 * database and in a local file per user, and CSV export of a DataTable. Users and logins come from
 * the DbTest helpers. The facts compare exact Spanish messages and values, so changing the wording
 * in the services breaks them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Common.Exceptions;
using Privotor.BL.Services;
using Privotor.Entities.Enums;
using Xunit;

namespace Privotor.Tests
{
    // Account and user facts, settings, CSV export.
    public class AccountTests : DbTest
    {
        private readonly UserService users = new UserService(null);

        [Fact]
        public void ChangePasswordChecksConfirmationAndCurrentPassword()
        {
            NewUser("ana", UserType.Client);
            // The first call gives the right current password but two different new ones, and the
            // second gives a wrong current password with matching new ones, so each message can
            // come from only one check.
            Assert.Equal("Las contraseñas no coinciden.", Assert.Throws<Excepcion>(() => users.ChangePassword("ana", Pass, "nueva123", "otra123")).Message);
            Assert.Equal("Contraseña incorrecta", Assert.Throws<Excepcion>(() => users.ChangePassword("ana", "mala", "nueva123", "nueva123")).Message);
            Login("ana");
            users.ChangePassword("ana", Pass, "nueva123", "nueva123");
            // The helper login worked at 742 and throws now, which shows that the old password is
            // refused once the change is stored.
            Assert.Throws<Excepcion>(() => Login("ana"));
            var session = new SessionManager();
            session.Login("ana", "nueva123");
            Assert.True(session.IsClient);
        }

        [Fact]
        public void UserFacts()
        {
            NewUser("ana", UserType.Colaborator);
            Assert.Equal("Nana Lana", users.GetUserFullname("ana"));
            Assert.Equal("ana@example.com", users.GetUser("ana").Mail);
            Assert.Equal("X Y", users.GetUserFullname(new Privotor.Entities.User { Iduser = "x", Name = "X", Lname = "Y" }));
            Assert.False(users.UserCanViewContribuyente(users.GetUser("ana")));
            Assert.True(users.UserCanViewContribuyente(new Privotor.Entities.User { Type = (short)UserType.Admin }));
            // Using the CUIT weights, 2·5+0·4+1·3+2·2+3·7+4·6+5·5+6·4+7·3+8·2 = 148, 148 mod 11 =
            // 5 and 11−5 = 6, so 6 is the only valid last digit. The ten-digit value fails on
            // length before any digit is checked.
            Assert.True(users.IsCuitValid("20-12345678-6"));
            Assert.True(users.IsCuitValid("20123456786"));
            Assert.False(users.IsCuitValid("20-12345678-5"));
            Assert.False(users.IsCuitValid("2012345678"));
            // These pin the filter as it stands: the part after + matches "Chau" whatever the
            // case, while "hola mundo" as a whole does not match a value that does not contain it.
            Assert.True(users.Filter("hola mundo+chau", "Chau amigo"));
            Assert.False(users.Filter("hola mundo", "hola amigo"));
            Assert.Equal(10, users.ConnectionInterval);
        }

        [Fact]
        public void OptionsInTheDatabase()
        {
            var options = new OptionsService();
            Assert.Equal("No se ha encontrado la opción", Assert.Throws<NullReferenceException>(() => options.Get<int>("no.existe")).Message);
            Assert.Equal(30, options.Get("intervalo", 30));
            Assert.Equal(30, options.Get<int>("intervalo"));
            options.Set("factor", 1.5f);
            Assert.Equal(1.5f, options.Get<float>("factor"));
            CultureInfo culture = CultureInfo.CurrentCulture;
            // es-AR writes decimals with a comma, so this checks that a float stored under that
            // culture reads back unchanged. The culture is put back at 781.
            CultureInfo.CurrentCulture = new CultureInfo("es-AR");
            options.Set("factor", 2.75f);
            Assert.Equal(2.75f, options.Get<float>("factor"));
            CultureInfo.CurrentCulture = culture;
            options.Set("activo", true);
            Assert.True(options.Get<bool>("activo"));
            Assert.Equal(5, options.List().Count);
        }

        [Fact]
        public void LocalOptionsPerUser()
        {
            string file = Path.Combine(Environment.CurrentDirectory, "Settings", "local-ana.dat");
            // The file is deleted first, so the check at 794 shows that Connect creates it.
            File.Delete(file);
            var local = new LocalOptionsService();
            local.Connect("local-ana");
            Assert.True(File.Exists(file));
            Assert.Equal("azul", local.Get("color", "azul"));
            // The Get with a default stored that default, since both this typed Get and the List
            // at 800 find color.
            Assert.Equal("azul", local.Get<string>("color"));
            local.Set("tamaño", 3);
            Assert.Equal(3, local.Get<int>("tamaño"));
            Assert.Throws<KeyNotFoundException>(() => local.Get<int>("otro"));
            Assert.Equal(new[] { "color", "tamaño" }, local.List().Select(k => k.Key));
            local.Disconnect();
            // After Disconnect, reads throw. The reconnect at 803 then reads 3 back from the file.
            Assert.Throws<NullReferenceException>(() => local.Get<int>("tamaño"));
            local.Connect("local-ana");
            Assert.Equal(3, local.Get<int>("tamaño"));
        }

        [Fact]
        public void ExportToCsv()
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Nombre").Caption = "Razón social";
            table.Rows.Add(1, "Acme \"SA\"");
            table.Rows.Add(2, DBNull.Value);
            string file = Path.Combine(NewFolder("csv"), "out.csv");
            new ExportImport().ExportToCsv(file, table);
            // The expected lines show the format: the caption is the header, cells are split by ;
            // and all quoted, inner quotes are doubled, and DBNull becomes an empty quoted cell.
            Assert.Equal(new[] { "\"Id\";\"Razón social\"", "\"1\";\"Acme \"\"SA\"\"\"", "\"2\";\"\"" }, File.ReadAllLines(file, System.Text.Encoding.Default));
        }
    }
}
