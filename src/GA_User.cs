/*
 * Builds the NewUser analytics event. The three public NewUser overloads differ only in how many
 * fields they accept, and each passes null for the rest to CreateNewUser. CreateNewUser puts every
 * supplied value into a Hashtable under its server field name from GA_ServerFieldTypes.Fields. A
 * filled table is queued through GA_Queue under the GA_User category, while an empty one only
 * raises a warning and is dropped.
 */
using System.Collections;
using UnityEngine;

/// NewUser event.
/// @description:
/// Logged first time user shows up
///
/// NewUser should be called at creation of user (normally at first runtime of the game).
public class GA_User
{
    public void NewUser( GA_User.Gender gender, int? birth_year, int? friend_count )
    {
        // Only gender, birth year and friend count are passed. The thirteen device and install
        // fields go as null, so they are left out of the event.
        CreateNewUser( gender, birth_year, friend_count, null, null, null, null, null, null, null, null, null, null, null, null, null );
    }

    public void NewUser( GA_User.Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk )
    {
        // The six install fields go as null and are left out.
        CreateNewUser( gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, null, null, null, null, null, null);
    }
    
    public void NewUser( GA_User.Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword)
    {
        CreateNewUser( gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, installPublisher, installSite, installCampaign, installAdgroup, installAd, installKeyword);
    }

    private void CreateNewUser( GA_User.Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword )
    {

        Hashtable data = new Hashtable();

        // Gender is sent as the single char 'M' or 'F'; Gender.Unknown adds no entry.
        if(gender == GA_User.Gender.Male)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'M');
        }
        else if(gender == GA_User.Gender.Female)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'F');
        }
       
        // A birth year of 0 counts as not given and is skipped, while a friend count of 0 is still
        // sent. Both numbers are sent as strings.
        if(birth_year != null && birth_year != 0)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Birth_year], birth_year.ToString());
        }

        if(friend_count != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Friend_Count], friend_count.ToString());
        }

        // String fields are skipped only when null, so an empty string is still sent.
        if(ios_id != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Ios_id], ios_id);
        }

        if (android_id != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Android_id], android_id);
        }

        if (platform != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Platform], platform);
        }

        if (device != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Device], device);
        }

        if (os != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Os], os);
        }

        if (osVersion != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.OsVersion], osVersion);
        }

        if (sdk != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Sdk], sdk);
        }

        if (installPublisher != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallPublisher], installPublisher);
        }

        if (installSite != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallSite], installSite);
        }

        if (installCampaign != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallCampaign], installCampaign);
        }

        if (installAdgroup != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallAdgroup], installAdgroup);
        }

        if (installAd != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallAd], installAd);
        }

        if (installKeyword != null)
        {
            data.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallKeyword], installKeyword);
        }
        
        // With gender Unknown, birth year null or 0, and every other argument null, nothing was
        // added and the event is not queued.
        if (data.Count == 0)
        {
            GA.LogWarning("GA: No data to send with NewUser event; event will not be added to queue");
            return;
        }

        GA_Queue.AddItem(data, GA_Submit.CategoryType.GA_User, false);
        return;

    }

    public enum Gender
    {
        /// <summary>
        /// Unknown is the value that leaves gender out of the event data.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
