using System;
using System.Collections.Generic;

	// generic-Type
	public static class LeeAlgorithm<T>
	{
		// Delegate-Type
		// diese Methode liefert immer die freien Punkte, die an die Punkte point angrenzen
		public delegate T[] GetFreeNeighborPointsDelegate(T point);

		// Methodenschnittstelle
		// wenn es einen Weg zwischen den Punkten sPoint und tPoint gibt, so liefert die Methode true sonst false
		public static bool Reachable(T sPoint, T tPoint, GetFreeNeighborPointsDelegate getFreeNeighborPoints)
		{
			// Target reachable exactly when the breadth-first wave marked it; the wave stops early
			// once it does.
			Dictionary<T, int> markedPoints = getMarkedPoints(sPoint, tPoint, getFreeNeighborPoints);
			
			if(markedPoints.ContainsKey(tPoint))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		// Wellenausbreitung
		private static Dictionary<T, int> getMarkedPoints(T sPoint, T tPoint, GetFreeNeighborPointsDelegate getFreeNeighborPoints)
		{
			// Dictionary für die gewellten Punkte mit Index
			Dictionary<T, int> markedPoints = new Dictionary<T, int>();
			
			// Wellenindex zu Beginn 0
			int waveindex = 0;
			
			// Startpunkt wird auf den Wellenindex 0 gesetzt
			markedPoints.Add(sPoint, waveindex);
			
			// Hashmenge für die zu bearbeitenden Punkte für die Nachbarsuche, dabei handelt es sich auch immer
			// 	1. um die Punkte der letzten Welle oder (bei der ersten Welle)
			//	2. um den Startpunkt
			HashSet<T> workPoints = new HashSet<T>{sPoint};
			
			// Hashmenge mit den freien Nachbarn eines zu bearbeitenden Punkts 
			HashSet<T> freeNeighbors;
			
			// Kopie der workPoints-Hashmenge, über die mit einer foreach-Schleife iteriert werden kann
			HashSet<T> preWorkPoints;
			
			// für alle zu bearbeitenden Punkte, werden die Nachbarn gesucht und gewellt (markiert)
			do
			{
				// die Punkte der letzten Welle kopieren und workPoints leeren, da workPoints
				// während der foreach-Schleife über preWorkPoints erweitert wird
				preWorkPoints = new HashSet<T>(workPoints);
				// After clearing, workPoints holds only the newly marked points, i.e. the next
				// wave.
				workPoints.Clear();
				
				// für alle zu bearbeitenden Punkte der vorherigen Welle
				foreach(T point in preWorkPoints)
				{
					// freie Nachbarn von point
					T[] freeNeighborsArray = getFreeNeighborPoints(point);
					
					// Hashmenge erzeugen
					freeNeighbors = new HashSet<T>(freeNeighborsArray);
					
					// für alle freien Nachbarn die noch nicht gewellt sind, wellen und neuen zu bearbeitenden vormerken
					foreach(T neighbor in freeNeighbors)
					{
						// Points that were already marked are skipped, which prevents loops and
						// keeps the indices minimal.
						if(!(markedPoints.ContainsKey(neighbor)))
						{
							markedPoints.Add(neighbor, waveindex + 1);
							workPoints.Add(neighbor);
						}
					}
				}
				
				// Ends when the target is marked or a wave adds nothing new. Unreachable targets
				// therefore stop after the whole free region is marked.
				waveindex++;
			} while(!(markedPoints.ContainsKey(tPoint)) && workPoints.Count != 0);
			
			return markedPoints;
		}
		
		// Methodenschnittstelle bzw. hier kommen alle Fäden zusammen
		// hier wird der Weg, wenn möglich von Punkt sPoint zum Punkt tPoint erzeugt, dabei liefert der Algorithmus den kürzesten Weg
		public static T[] GetRoute(T sPoint, T tPoint, GetFreeNeighborPointsDelegate getFreeNeighborPoints)
		{
			// der Rückgabewert als List<T> um diese mit .Add erweitern zu können
			List<T> route = new List<T>();
			
			// dictionary mit den gewellten (markierten) Punkten
			Dictionary<T, int> markedPoints = getMarkedPoints(sPoint, tPoint, getFreeNeighborPoints); 
			
			// wenn es einen Weg gibt, also der Zielpunkt existiert, dann gehe weiter, sonst null
			if(markedPoints.ContainsKey(tPoint))
			{
				// ein T Array mit den freien Nachbarn
				T[] freeNeighbors;
				
				// waveindex hält den aktuellen Wellenindex und initialisiert sich mit dem Wert des Zielpunktes
				int waveindex = markedPoints[tPoint];
				
				// point steht für den, der gerade bearbeitet wird und initialisiert sich mit dem Wert des Zielpunktes
				T point = tPoint;
				
				// die Schleife wird bis zum Wellenindex 1 abgearbeitet
				do
				{
					// der Punkt wird in den Pfad aufgenommen
					route.Add(point);
					
					// freie Nachbarn werden geholt
					freeNeighbors = getFreeNeighborPoints(point);
					
					// für alle freien Nachbarn wird geprüft ob sie sich in der Welle befinden und ob diese
					// auch die nächstkleinere Wellennummer haben, falls ja, werden sie als "zu bearbeiten" markiert
					foreach(T neighbor in freeNeighbors)
					{
						// A target at distance 3 gives indices 3,2,1 here plus the start, i.e. a
						// route of 4 points.
						if(markedPoints.ContainsKey(neighbor) && markedPoints[neighbor] == waveindex - 1)
						{
							point = neighbor;
						}
					}
					
					// die nachfolgenden Punkte sind immer einen Wellenindex kleiner, ausser Start
					waveindex--;
					
				} while(waveindex > 0);
				
				// Damit der Startpunkt mit im Array ist, da durch die Schleife nur bis einschließlich dem Punkt Index 1 bearbeitet wird
				route.Add(sPoint);
			}
			else
			{
				// kann nicht gewellt werden--> es gibt keinen Weg
				return null;
			}
			
			// die Liste umdrehen und das Array erzeugen und zurückliefern
			route.Reverse();
			// If sPoint equals tPoint, the loop still runs once, so the result holds that point
			// twice.
			return route.ToArray();
		}
	}
