/*
 * Holds compile-time constants for one module: a numeric module ID, two 64-bit UUID parts and a
 * module name string.
 */
namespace SSCredentials
{
public class SSCredentialsART_APP_DNA
{
	/* moduleid */
	public const uint ART_APP_DNA_moduleid = 4088446611u;

	/* uuid #1 */
	public const ulong ART_APP_DNA_uuid1 = 2763028503448186042UL;

	/* uuid #2 */
	public const ulong ART_APP_DNA_uuid2 = 14873090240475012416UL;

	public const string ART_APP_DNA_modulename = "ART-APP_DNA";
};

}
