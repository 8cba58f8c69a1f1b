/*
 * Fills the record list from a comma-separated Record.txt in persistent storage each time the view
 * is enabled, one line per slot in records. Each line's first six fields go to the slot's first
 * six child labels, and its seventh field decides which of the next two labels reads WIN and which
 * reads LOSE.
 */
using UnityEngine;
using System.IO;

public class HomeRecordUIView : UIView	
{
	public UICamera MainUI;
	public GameObject RecordView;
	public GameObject[] records;

	private string[] dataFromfile;

	public override void SetEnable(bool m_active)
	{
		base.SetEnable(m_active);
		if (m_active)
		{
			ReadRecord();
		}
	}

	private void ReadRecord()
	{
		string path = Application.persistentDataPath + "/Record.txt";
		if (File.Exists(path))
		{
			string line;
			StreamReader sr = new StreamReader(path);
			line = sr.ReadLine();
			// Reads at most five lines, so records needs at least five slots; slots past the last
			// line keep whatever active state they had.
			for (int i=0; (line != null) && (i<5); i++)
			{
				records[i].SetActive(true);
				WriteEntries(records[i], line);
				line = sr.ReadLine();
			}
			sr.Close();
		}
	}

	private void WriteEntries(GameObject record, string entry)
	{
		dataFromfile = entry.Split(","[0]);
		Debug.Log(dataFromfile[1] + dataFromfile[2]);
		for (int i=0; i<6; i++)
		{
			record.transform.GetChild(i).GetComponent<UILabel>().text = dataFromfile[i];
		}
		UILabel first = record.transform.GetChild(6).GetComponent<UILabel>();
		UILabel second = record.transform.GetChild(7).GetComponent<UILabel>();
		// Only the exact text "True" gives the win to child 6; any other value gives it to child
		// 7.
		if (dataFromfile[6] == "True")
		{
			WinLabel(first);
			LoseLabel(second);
		}
		else
		{
			WinLabel(second);
			LoseLabel(first);
		}
	}

	private void WinLabel(UILabel label)
	{
		label.text = "WIN";
		label.color = Color.yellow;
		label.effectStyle = UILabel.Effect.Outline;
		label.effectColor = Color.red;
		label.effectDistance = new Vector2(0.7f, 0.7f);
	}

	private void LoseLabel(UILabel label)
	{
		label.text = "LOSE";
		label.color = Color.white;
		label.effectStyle = UILabel.Effect.Outline;
		label.effectColor = Color.black;
		label.effectDistance = new Vector2(0.7f, 0.7f);
	}
}
