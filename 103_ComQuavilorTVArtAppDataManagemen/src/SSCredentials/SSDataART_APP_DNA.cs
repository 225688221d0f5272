/*
 * Holds the same module ID, UUID parts and name as the credentials class. It adds a major and
 * minor version of 1 and 0, and the data names for a master key and a backup key.
 */
namespace SSCredentials
{
public class SSDataART_APP_DNA
{
	/* moduleid */
	public const uint ART_APP_DNA_moduleid = 4088446611u;

	/* uuid #1 */
	public const ulong ART_APP_DNA_uuid1 = 2763028503448186042UL;

	/* uuid #2 */
	public const ulong ART_APP_DNA_uuid2 = 14873090240475012416UL;

	public const string ART_APP_DNA_modulename = "ART-APP_DNA";

	public const uint ART_APP_DNA_ver_maj = 1;

	public const uint ART_APP_DNA_ver_min = 0;

	public const string ART_APP_DNA_ss_data_name_MASTER_KEY = "art-app-dna-master.key";

	public const string ART_APP_DNA_ss_data_name_BACKUP_KEY = "art-app-dna-backup.key";
};

}
