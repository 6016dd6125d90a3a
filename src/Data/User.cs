/*
 * Describes a user record: its properties carry DataColumn names for the "User" table and
 * Synchronizable keys, and its Id comes from the DataEntry base.
 */
using UnityEngine;
namespace Data {
    [DataTable("User")]
    public class User :DataEntry {
        /// <summary>
        /// Private, so code outside this class cannot create a User with new.
        /// </summary>
        private User(int id) 
            : base(id) { }

        [Data.Synchronizable("customerid", true,true)]
        public override int Id
        {
            get
            {
                return base.Id;
            }
        }

        [Synchronizable("username",true, true)]
        [DataColumn("userName")]
        public string UserName { get; set; }
        [DataColumn("firstName")]
        [Synchronizable("firstname", true, true)]
        public string FirstName { get; set; }
        [DataColumn("lastName")]
        [Synchronizable("lastname", true, true)]
        public string LastName { get; set; }
        [DataColumn("email")]
        [Synchronizable]
        public string Email { get; set; }
        [DataColumn("dexterity")]
        [Synchronizable]
        public string Dexterity { get; set; }
        [DataColumn("dateOfBirth")]
        [Synchronizable]
        public System.DateTime BirthDate { get; set; }
        /// <summary>
        /// Phone, Country and Status have a column but no Synchronizable attribute.
        /// </summary>
        [DataColumn("phone")]
        public string Phone { get; set; }
        [DataColumn("country")]
        public string Country { get; set; }
        [DataColumn("gender")]
        [Synchronizable]
        public string Gender { get; set; }
        [DataColumn("status")]
        public int Status { get; set; }


    }
}
