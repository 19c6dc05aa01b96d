/*
 * Nested classes group shared string constants for resource folders, tags, layers and popups, so
 * other code uses one spelling; CameraVignette takes Tags.UICamera as its default camera tag.
 */
using UnityEngine;

public class Constants : MonoBehaviour {

	public class ResourceFolders {
		public const string ObjectPools = "ObjectPools";
		public const string SharedParticles = "SharedParticles";
	}
	
	public class Tags {
		public const string UICamera = "UICamera";
	}
	
	public class Layers {
		public const string UILayer = "UI";
		public const string Disabled = "Disabled";
		public const string CharlieTrigger = "CharlieTrigger";
		public const string Popups = "Popups";
	}

	public class Popups {
		public const string GenericPopup = "GenericPopup";
	}
}
