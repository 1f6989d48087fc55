/*
 * Reads every phone-number row from the device contacts provider into a list of UserContact values
 * and returns it as an already completed task. The work runs synchronously on the caller's thread.
 * Each row becomes one entry, so a contact with two numbers appears twice.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Database;
using Android.Provider;
using PlatformTools.Core;
using PlatformTools.Media;

namespace PlatformTools.Droid
{
   public class AddressBook:IContactService
   {
      public Task<List<UserContact>> All()
      {
         var collection = ContactsContract.CommonDataKinds.Phone.ContentUri;
         string[] projection =
         {
            ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Id,
            ContactsContract.CommonDataKinds.Phone.InterfaceConsts.DisplayName,
            ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Number
         };

         var cursor = Application.Context.ContentResolver.Query(collection, projection, null, null, null);
         var result = new List<UserContact>();
         try {
            // MoveToFirst is false when there are no rows, and the list is then returned empty.
            if (cursor.MoveToFirst()) {
               do {
                  // Each column is found by its projected name, and spaces are stripped from the
                  // number, so "+1 555 0100" is stored as "+15550100".
                  result.Add(new UserContact(){ 
                     Id = cursor.GetLong(cursor.GetColumnIndex(projection[0])),
                     DisplayName = cursor.GetString(cursor.GetColumnIndex(projection[1])),
                     PhoneNumber = cursor.GetString(cursor.GetColumnIndex(projection[2])).Replace(" ","")
                  });
               } while (cursor.MoveToNext());
            }
         }
         finally {
            // Runs even if reading a row throws, so the cursor is always released.
            cursor.Close();
         }
         return Task.FromResult(result);
      }
   }
}
