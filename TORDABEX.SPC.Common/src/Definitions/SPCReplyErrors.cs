/*
 * Reply error codes with explicit numbers in ranges: 0–1 success, 10–25 message and connection
 * faults, 40 check failure, 50–80 command refusals, 100–104 XML, 120–126 file, then 140 and 160. A
 * numeric reply code cast to this enum lands on its name directly, so 13 becomes Invalid_ID. A
 * number outside the list, such as 30, still casts but matches no member, so Enum.IsDefined is
 * needed to tell the two cases apart.
 */
namespace TORDABEX.SPC.Common.Definitions
{
    public enum SPCReplyErrors
    {
        /// <summary>
        /// Only 0 and 1 are success codes; every value from 10 up is a refusal or failure.
        /// </summary>
        OK=0,
        OK_Limited=1,
        Generic=10,
        Unknown=11,
        Missing_ID=12,
        Invalid_ID=13,
        Unknown_Tag=14,
        Memory_Full=15,
        Invalid_Data=16,
        Missing_Data=17,
        Invalid_CRC=18,
        Invalid_Length=19,
        Not_ready=20,
        Invalid_Sequence_No=21,
        Invalid_Decryption=22,
        Invalid_Connection_Details=23,
        Invalid_Username=24,
        Invalid_Password=25,
        Generic_check_failed=40,
        Active=50,
        Inactive=51,
        Invalid_User=52,
        Invalid_Number=53,
        Authentication_Failed=54,
        Engineer_Not_Authorized=55,
        Invalid_Name=56,
        Invalid_Profile=57,
        Invalid_Site_Code=58,
        Invalid_PIN=59,
        Duplicate=60,
        Invalid_Card_Number=61,
        In_use=62,
        Global_ID_in_use=63,
        Global_Data_Protected=64,
        No_Rights=65,
        System_Set=66,
        Cannot_delete=67,
        Cannot_delete_last=68,
        Date=69,
        Calendar=70,
        Area=71,
        Door=72,
        Web_password_not_enabled=73,
        Null_data=74,
        Bad_Command=75,
        Pin_Expired=76,
        Blocked=77,
        Not_allowed_in_Engineer_mode=78,
        Cannot_delete_default_profile=79,
        Cannot_edit_default_profile=80,
        XML_Buffer_Fail=100,
        XML_Bad_Format=101,
        XML_Bad_Data=102,
        XML_Unknown_Tag=103,
        XML_Compulsory_Parameter_Not_Found=104,
        File_Fail=120,
        File_No_Space=121,
        File_Not_Found=122,
        File_Header=123,
        File_Flash=124,
        File_Flash_Verify=125,
        File_Flash_Erase=126,
        HTTP_Compulsory_Parameter_Not_Found=140,
        SAM_WD_Output=160
    }
}
