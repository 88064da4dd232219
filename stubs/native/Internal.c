/* Stand-in for the iOS native side ("__Internal") that AchievementAPI calls: it prints the unlock. */
#include <stdio.h>

void _UnlockAchievement( const char *achievementID, float progress )
{
	printf( "iOS: achievement %s unlocked at %.1f\n", achievementID, progress );
	fflush( stdout );
}
