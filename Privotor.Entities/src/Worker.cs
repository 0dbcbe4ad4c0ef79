/*
 * Holds one row of the worker table, named for PhantomDb through the Tabla attribute: tax and bank
 * account data with a bank id, profile text and file references, and branch and locality fields.
 * Each value sits in a private field behind a plain get/set property with no checks, so null
 * strings and a zero bank id pass through unchanged. The nested T class gives the table name and
 * every column name as strings, so callers can refer to columns without writing the text by hand.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
    [Tabla("worker")]
    public class Worker
    {
        private string user_iduser;
        private string cuit;
        private string accountowner;
        private string accountnum;
        private string accounttype;
        private string cbu;
        private string picture;
        private string curriculum;
        private string description;
        private string sucursal;
        private string localidad;
        private int bank_idbank;

        /// <summary>
        /// Identificador ties this property to column user_iduser; it is the only property here
        /// with that attribute, and the value is a string, unlike the int Bank_idbank.
        /// </summary>
        [Identificador(Nombre = "user_iduser")]
        public string User_iduser { get { return user_iduser; } set { user_iduser = value; } }
        public string Cuit { get { return cuit; } set { cuit = value; } }
        public string Accountowner { get { return accountowner; } set { accountowner = value; } }
        public string Accountnum { get { return accountnum; } set { accountnum = value; } }
        public string Accounttype { get { return accounttype; } set { accounttype = value; } }
        public string Cbu { get { return cbu; } set { cbu = value; } }
        public string Picture { get { return picture; } set { picture = value; } }
        public string Curriculum { get { return curriculum; } set { curriculum = value; } }
        public string Description { get { return description; } set { description = value; } }
        public string Sucursal { get { return sucursal; } set { sucursal = value; } }
        public string Localidad { get { return localidad; } set { localidad = value; } }
        /// <summary>
        /// Holds the bank's numeric id as an int, so an unset value reads as 0.
        /// </summary>
        public int Bank_idbank { get { return bank_idbank; } set { bank_idbank = value; } }

        public override string ToString()
        {
            // For User_iduser "42" this gives "Worker 42"; a null id gives "Worker " because C#
            // string concatenation treats null as empty.
            return "Worker " + User_iduser;
        }

        public class T
        {
            public static readonly string _Name = "worker";
            /// <summary>
            /// Equals the twelve column-name fields listed below.
            /// </summary>
            public static readonly int _Attributes = 12;
            public static readonly string User_iduser = "user_iduser";
            public static readonly string Cuit = "cuit";
            /// <summary>
            /// Column names here use camel case (accountOwner, accountNum, accountType) while the
            /// property names do not, so use these strings, not the property names, when building
            /// column text.
            /// </summary>
            public static readonly string Accountowner = "accountOwner";
            public static readonly string Accountnum = "accountNum";
            public static readonly string Accounttype = "accountType";
            public static readonly string Cbu = "cbu";
            public static readonly string Picture = "picture";
            public static readonly string Curriculum = "curriculum";
            public static readonly string Description = "description";
            public static readonly string Sucursal = "sucursal";
            public static readonly string Localidad = "localidad";
            public static readonly string Bank_idbank = "bank_idbank";
        }
    }
}
