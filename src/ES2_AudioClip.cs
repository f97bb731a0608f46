/*
 * Serialises an AudioClip through the ES2 writer and rebuilds it on read from its name, sample
 * count, channel count, frequency and raw sample data.
 */
using System.ComponentModel;
using UnityEngine;

[EditorBrowsable(EditorBrowsableState.Never)]
public sealed class ES2_AudioClip : ES2Type
{
	public ES2_AudioClip() : base(typeof(AudioClip)) { key = 25; }

	public override void Write(object data, ES2Writer writer)
	{
		AudioClip clip = (AudioClip)data;
		
		// Field count comes first; Read loops this many fields, so the order of the writes below
		// must match its cases 0 to 4.
		writer.writer.Write( (byte)5 );
		float[] samples = new float[clip.samples * clip.channels];
		clip.GetData( samples, 0 );		
		writer.writer.Write( clip.name );
		writer.writer.Write( clip.samples );
		writer.writer.Write( clip.channels );
		writer.writer.Write( clip.frequency );
		writer.Write( samples );
	}

	public override object Read(ES2Reader reader)
	{
		AudioClip clip = null;
		
		string name = string.Empty;
		int samples = 0;
		int channels = 0;
		int frequency = 0;
		
		int savedFields = reader.reader.ReadByte();
		for( int i = 0; i < savedFields; i++ )
		{
			switch( i )
			{
				case 0:
					name = reader.reader.ReadString();
					break;
				case 1:
					samples = reader.reader.ReadInt32();
					break;
				case 2:
					channels = reader.reader.ReadInt32();
					break;
				case 3:
					frequency = reader.reader.ReadInt32();
					break;
				case 4:
					clip = AudioClip.Create( name, samples, channels, frequency, false );
					// The clip is created only after the four header fields are read, because
					// AudioClip.Create needs them.
					float[] data = reader.ReadArray<float>( new ES2_float() );
					clip.SetData( data, 0 );
					break;
				default:
					return clip;
			}
		}
		return clip;
	}
}
