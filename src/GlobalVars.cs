public class GlobalVars {

	// The title shows only on the first scene load.
	public static bool first_launch = true;

	// Set by the title's continue button: the next scene load reads the saved world.
	public static bool saved_exists;
}
