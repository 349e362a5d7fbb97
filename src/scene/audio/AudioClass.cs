/*
 * The values are powers of two, so classes combine; for example, SOUND | MUSIC gives 5.
 */
using System;

namespace scene.audio {
	[Flags]
	public enum AudioClass {
		SOUND = 1,
		AMBIENCE = 2,
		MUSIC = 4
	}
}
